/*
 * Builds a ring of owl and gift buttons around this object, turns it slowly on its own and lets
 * the user drag it round. Start calls GenerateWheel, which creates totalOwlCount buttons placed by
 * GetPosition, gives button i the sprite at owlNames[i], parents it to the wheel and colours it
 * from OwlManager's passed count. OnMouseDown stores an angle offset that OnMouseDrag relies on,
 * so the two must run in that order. Both the drag and Update counter-rotate every button so its
 * image stays upright.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Common
{
    public class RotatingWheel : MonoBehaviour
    {
        public Button owlButtonPrefab;
        private List<Button> buttons = new List<Button>();
        public int totalOwlCount;
        public Color openedOwlColor;
        public Color closedOwlColor;
        float baseAngle;

        /// <summary>
        /// Sprite resource paths indexed by wheel slot; slot i loads entry i.
        /// </summary>
        static string[] owlNames = new string[]
        {
            "WheelOwls/giftPV",
            "WheelOwls/owlPV0",
            "WheelOwls/owlPV1",
            "WheelOwls/giftPV",
            "WheelOwls/owlPV2",
            "WheelOwls/giftPV",
            "WheelOwls/owlPV3",
            "WheelOwls/giftPV",
            "WheelOwls/owlPV4",
            "WheelOwls/giftPV",
            "WheelOwls/owlPV5",
            "WheelOwls/owlPV6",
            "WheelOwls/owlPV7"
        };

        private void Start()
        {
            GenerateWheel();
        }

        private void OnMouseDown()
        {
            Vector3 pos = Camera.main.WorldToScreenPoint(transform.position);
            Vector3 dir = Input.mousePosition - pos;
            // The pointer's screen angle around the wheel centre, in degrees.
            float startAngle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
            float currentAngle = Mathf.Atan2(transform.right.y, transform.right.x) * Mathf.Rad2Deg;
            // Offset between where the pointer grabbed and the wheel's current angle; for example,
            // pointer at 90° with the wheel at 30° stores 60.
            baseAngle = startAngle - currentAngle;
        }

        private void OnMouseDrag()
        {
            Vector3 pos = Camera.main.WorldToScreenPoint(transform.position);
            Vector3 dir = Input.mousePosition - pos;
            float currentAngle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
            // Subtracting the grab offset keeps the grabbed point under the pointer: with offset
            // 60, moving the pointer to 120° sets the wheel to 60°.
            float finalAngle = currentAngle - baseAngle;


            transform.rotation = Quaternion.AngleAxis(finalAngle, Vector3.forward);

            foreach (var button in buttons)
            {
                // Applying the inverse of the parent's rotation cancels it, so each button keeps a
                // fixed orientation on screen.
                button.transform.localRotation = Quaternion.Inverse(transform.rotation);
            }
        }

        private Vector3 GetPosition(int index)
        {
            // Slots are spaced evenly; with 13 owls each step is about 27.7°.
            var angle = 360f / totalOwlCount * index;

            Vector3 position;
            // Sine for x and cosine for y put index 0 directly above the centre and step
            // clockwise, at a radius of 550 world units.
            position.x = gameObject.transform.position.x + 550 * Mathf.Sin(angle * Mathf.Deg2Rad);
            position.y = gameObject.transform.position.y + 550 * Mathf.Cos(angle * Mathf.Deg2Rad);
            position.z = gameObject.transform.position.z;

            return position;
        }

        private void GenerateWheel()
        {
            var passedOwlCount = OwlManager.GetPassedOwlCount();

            for (int i = 0; i < totalOwlCount; i++)
            {
                var owlButton = Instantiate(owlButtonPrefab, GetPosition(i), Quaternion.identity);
                owlButton.image.sprite = Resources.Load<Sprite>(owlNames[i]);
                owlButton.transform.SetParent(gameObject.transform);

                var color = owlButton.colors;
                // Slots up to and including passedOwlCount get the opened colour; a passed count
                // of 2 opens slots 0, 1 and 2.
                if (i <= passedOwlCount)
                {
                    color.normalColor = openedOwlColor;
                }
                else
                {
                    color.normalColor = closedOwlColor;
                }
                owlButton.colors = color;

                buttons.Add(owlButton);
            }
        }

        private void Update()
        {
            // Adds 0.02° about z every frame, so the idle spin speed depends on frame rate.
            gameObject.transform.Rotate(new Vector3(0, 0, 0.02f));

            foreach(var button in buttons)
            {
                button.transform.localRotation = Quaternion.Inverse(gameObject.transform.rotation);
            }
        }
    }
}
