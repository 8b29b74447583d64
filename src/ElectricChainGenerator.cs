/*
 * Loads an electric-chain level from a text resource into an ElectricChainModel and builds the
 * scene for it. The file has a size line, then a square character grid of 4·n+1 lines, then an
 * optional tutorial section. Each tile sits at the centre of a 4×4 block, with connector
 * characters around it. A bad size or grid makes parsing return null, while a missing or bad
 * tutorial only leaves the steps null. GenerateScene places tile buttons and exit images in a grid
 * inside boxRect and moves the energy source under its source column.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class ElectricChainGenerator : MonoBehaviour {
    [Serializable]
    public struct TileSprite {
        public ElectricChainModel.TileType type;
        public Sprite spriteOn;
        public Sprite spriteOff;
        public byte directions;
    };

    /// <summary>
    /// A tile to click during the tutorial, with an optional hint shown once that tile is solved.
    /// </summary>
    public struct TutorialStep {
        public int row;
        public int col;
        public string comment;
    }

    public ElectricChainButton buttonPrefab;
    public SwitchableImage exitPrefab;
    public Rect boxRect;
    public SpriteRenderer energySource;
    /// <summary>
    /// Indexed by TileType cast to byte.
    /// </summary>
    public TileSprite[] tileSprites = new TileSprite[5];

    public ElectricChainModel LoadLevelFromFile(int levelIndex, out TutorialStep[] steps) {
        steps = null;
        if (levelIndex < 0) {
            Debug.LogError("[ElectricChainGenerator] Wrong levelIndex: " + levelIndex);
            return null;
        }
        // Level 3 loads resource "LevelElectricChain/level3". A missing resource gives null.
        var file = Resources.Load<TextAsset>(levelFileName + levelIndex);
        return file == null ? null : ParseModel(file.text, out steps);
    }

    /// <summary>
    /// Finds the tile type for the mask, then how many clockwise turns bring that type's sprite
    /// mask to this mask.
    /// </summary>
    private byte RotationsByDirections(byte directions) {
        var type = ElectricChainModel.tileTypeByDirections[directions];
        return ElectricChainModel.RotationDistance(tileSprites[(byte)type].directions, directions);
    }

    private ElectricChainModel ParseModel(string text, out TutorialStep[] steps) {
        steps = null;
        // A null text becomes empty, so ReadLine returns null and parsing stops.
        var reader = new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(text ?? "")));
        string firstLine = reader.ReadLine();
        if (firstLine == null) {
            return null;
        }
        // The first line is "height width". Both must be equal and 4 or 5.
        var dimensions = firstLine.Split(' ');
        if (dimensions.Length != 2) {
            return null;
        }
        int height, width;
        if (!int.TryParse(dimensions[0], out height) || !int.TryParse(dimensions[1], out width)) {
            return null;
        }
        if (width < 4 || width > 5 || height != width) {
            return null;
        }
        string[] lines = new string[4 * width + 1];
        for (int i = 0; i < lines.Length; ++i) {
            lines[i] = reader.ReadLine();
            if (lines[i] == null || lines[i].Length != 4 * height + 1) {
                return null;
            }
        }
        // Holds two more rows than the grid. Row 0 is for top exits, row width+1 for bottom exits,
        // and tile rows are shifted down by one.
        ElectricChainModel.TileState[,] states = new ElectricChainModel.TileState[width + 2, height];
        int[,] offsets = ElectricChainModel.offsets;
        for (int row = 0; row < width; ++row) {
            int row2 = 4 * row + 2;
            for (int col = 0; col < height; ++col) {
                int col2 = 4 * col + 2;
                byte directions = 0;
                // Bit i is set when the character at offset i from the centre is anything other
                // than '.'.
                for (int i = 0; i < 4; ++i) {
                    if (lines[row2 + offsets[i, 0]][col2 + offsets[i, 1]] == '.')
                        continue;
                    directions |= (byte)(1 << i);
                }
                byte rotations = RotationsByDirections(directions);
                states[row + 1, col] = new ElectricChainModel.TileState(directions, rotations);
                // A centre digit k from 0 to 3 scrambles the tile. It is turned 4−k times, so k
                // more turns complete a full circle. For '1': 3 turns now, and rotationsToWin is
                // 1. Any other centre character leaves the tile solved.
                char initRot = lines[row2][col2];
                if (!(initRot >= '0' && initRot <= '3'))
                    continue;
                for (int rot = initRot - '0'; rot < 4; ++rot)
                    states[row + 1, col].RotateClockwise();
                states[row + 1, col].rotationsToWin = initRot - '0';
            }   // for (int col = 0; col < height; ++col)
        }   // for (int row = 0; row < width; ++row)
        // Exits all use one fixed connector mask and the rotation count that matches it.
        byte topExitDirections = 5;
        byte topExitRotations = RotationsByDirections(topExitDirections);
        for (int col = 0; col < height; ++col) {
            int col2 = 4 * col + 2;
            // A '^' above a column's centre in the first grid line makes a top exit. In the last
            // line it makes a bottom exit.
            if (lines[0][col2] == '^')
                states[0, col] = new ElectricChainModel.TileState(topExitDirections, topExitRotations);
            if (lines[4 * width][col2] == '^')
                states[width + 1, col] = new ElectricChainModel.TileState(topExitDirections, topExitRotations);
        }
        steps = ParseTutorial(reader);
        return new ElectricChainModel(states);
    }
    
    /// <summary>
    /// The header must have two tokens. Only the second, the step count, is used. Each step is
    /// "row/col" or "row/col/comment", and any bad line makes the whole tutorial null.
    /// </summary>
    private TutorialStep[] ParseTutorial(StreamReader reader) {
        string line = reader.ReadLine();
        if (line == null) {
            return null;
        }
        var tutorialLength = line.Split(' ');
        if (tutorialLength.Length != 2) {
            return null;
        }
        int n;
        if (!int.TryParse(tutorialLength[1], out n)) {
            return null;
        }
        TutorialStep[] steps = new TutorialStep[n];
        for (int i = 0; i < n; ++i) {
            line = reader.ReadLine();
            if (line == null) {
                return null;
            }
            string[] step = line.Split('/');
            if (!(step.Length >= 2 && step.Length <= 3)) {
                return null;
            }
            TutorialStep tmp = new TutorialStep();
            if (!int.TryParse(step[0], out tmp.row) || !int.TryParse(step[1], out tmp.col)) {
                return null;
            }
            // A comment that itself contains '/' splits into more than three parts and is rejected
            // above.
            if (step.Length == 3)
                tmp.comment = step[2];
            steps[i] = tmp;
        }
        return steps;
    }

    /// <summary>
    /// Cells are dx by dy, starting at boxRect's top-left and with rows going down. For a box 4
    /// units wide with 4 columns, dx is 1 and column 2 is centred at xMin+2.5. Empty tiles get no
    /// button and stay null in the array.
    /// </summary>
    public void GenerateScene(
            ElectricChainModel model,
            out ElectricChainButton[,] buttons,
            out SwitchableImage[] exits) {
        ElectricChainManager manager = GetComponent<ElectricChainManager>();
        var width = model.height;
        var height = model.height;
        Vector3 basePosition = new Vector3(boxRect.xMin, boxRect.yMax, 0);
        float dx = boxRect.width / width;
        float dy = boxRect.height / height;
        buttons = new ElectricChainButton[model.height, model.width];
        for (int row = 0; row < height; ++row) {
            for (int col = 0; col < width; ++col) {
                var tile = model.GetState(row, col);
                if (tile.type == ElectricChainModel.TileType.Empty)
                    continue;
                var pos = basePosition + Vector3.right * dx * (col + 0.5f) + Vector3.down * dy * (row + 0.5f);
                var button = Instantiate(buttonPrefab, pos, Quaternion.identity, transform);
                button.Init(tileSprites[(byte)tile.type], tile, manager, row, col);
                // Scales the button so its image width equals the cell width dx.
                button.transform.localScale *= dx / button.GetComponent<Image>().rectTransform.rect.width;
                buttons[row, col] = button;
            }
        }
        exits = new SwitchableImage[model.width];
        float exitHeight = exitPrefab.GetComponent<Image>().rectTransform.rect.height;
        for (int i = 0; i < width; ++i) {
            // Only columns whose row −1 state is not Empty get an exit image. It is placed half
            // its own height above the box top.
            if (model.GetState(-1, i).type == ElectricChainModel.TileType.Empty)
                continue;
            var pos = basePosition + Vector3.right * dx * (i + 0.5f) + Vector3.up * exitHeight * 0.5f;
            var exit = Instantiate(exitPrefab, pos, Quaternion.identity, transform);
            exit.name = "Exit_" + i;
            exits[i] = exit;
        }
        // Puts the source under its column, at the box's bottom edge.
        energySource.transform.position = basePosition + Vector3.right * dx * (model.GetSourceColumn() + 0.5f) + Vector3.down * boxRect.height;
    }
    
    void OnDrawGizmos() {
        Gizmos.color = Color.green;
        Gizmos.DrawLine(boxRect.min, new Vector3(boxRect.xMax, boxRect.yMin));
        Gizmos.DrawLine(new Vector3(boxRect.xMax, boxRect.yMin), boxRect.max);
        Gizmos.DrawLine(boxRect.max, new Vector3(boxRect.xMin, boxRect.yMax));
        Gizmos.DrawLine(new Vector3(boxRect.xMin, boxRect.yMax), boxRect.min);
    }

    static string levelFileName = "LevelElectricChain/level";
}
