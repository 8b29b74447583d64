using System;
using UnityEngine;

namespace Common
{
    /// <summary>
    /// Follows the pointer while dragged. The mouse messages come only to objects with a collider,
    /// and a disabled one does not drag.
    /// </summary>
    public class DraggableObject : MonoBehaviour
    {
        public event Action onPicked;
        public event Action<Vector3, Vector3> onDragged;
        public event Action onDropped;

        Vector3 offset;
        bool movingToTarget;

        /// <summary>
        /// While true the object moves to the pointer's target position; false lets it go until it
        /// is picked again.
        /// </summary>
        public void MoveToTargetPosition(bool move)
        {
            movingToTarget = move;
        }

        Vector3 PointerPosition()
        {
            Vector3 position = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            position.z = transform.position.z;
            return position;
        }

        void OnMouseDown()
        {
            if (!enabled) return;
            // Keeps the grabbed point under the pointer instead of snapping the centre to it.
            offset = transform.position - PointerPosition();
            movingToTarget = true;
            if (onPicked != null) onPicked();
        }

        void OnMouseDrag()
        {
            if (!enabled || !movingToTarget) return;
            Vector3 from = transform.position;
            transform.position = PointerPosition() + offset;
            if (onDragged != null) onDragged(from, transform.position);
        }

        void OnMouseUp()
        {
            if (!enabled || !movingToTarget) return;
            movingToTarget = false;
            if (onDropped != null) onDropped();
        }
    }
}
