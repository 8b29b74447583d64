/*
 * Clickable tile of the rotation puzzle. Init names the tile after its cell, stores the manager
 * and cell, and gives the SwitchableImage its on and off sprites. RotateClockwise turns the tile
 * and passes the cell to the manager, which calls UpdateState back with the model's state.
 * Enabling or disabling this component switches the Button on or off, which is how the manager
 * limits clicks during the tutorial.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(SwitchableImage))]
public class ElectricChainButton : MonoBehaviour {
    [HideInInspector]
    public ElectricChainManager manager;
    [HideInInspector]
    public int row;
    [HideInInspector]
    public int col;
    SwitchableImage image;
    Button button;

    void Awake() {
        image = GetComponent<SwitchableImage>();
        button = GetComponent<Button>();
    }

    public void Init(ElectricChainGenerator.TileSprite info, ElectricChainModel.TileState state, ElectricChainManager manager, int row, int col) {
        name = "TileButton_" + row + "_" + col;
        this.manager = manager;
        this.row = row;
        this.col = col;
        image.switchedOn = info.spriteOn;
        image.switchedOff = info.spriteOff;
        UpdateState(state);
    }

    void OnEnable() {
        button.enabled = true;
    }

    void OnDisable() {
        button.enabled = false;
    }

    public void RotateClockwise() {
        // The image sits on this same GameObject. So the absolute angle that UpdateState sets,
        // during the manager's refresh, replaces this relative turn.
        transform.Rotate(0, 0, -90);
        manager.RotateClockwise(row, col);
    }
    
    public void UpdateState(ElectricChainModel.TileState state) {
        image.Switch(state.switchedOn);
        // The angle is absolute: a state with 3 rotations gives −270 degrees, whatever the
        // previous angle was.
        image.transform.eulerAngles = new Vector3(0, 0, -90 * state.rotations);
    }
}
