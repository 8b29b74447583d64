/*
 * Runs the tile-rotation puzzle. Start saves the hint text, loads the level, builds the scene
 * through ElectricChainGenerator and subscribes Replay. Replay reloads the model but keeps the
 * existing buttons. Each click goes from the button to the model, then UpdateState redraws every
 * tile and exit, asks the model whether it is solved, moves the tutorial on and reports a win. The
 * tutorial shows a hand on the first step whose tile still needs turning and leaves only that
 * button clickable.
 */
using UnityEngine;
using UnityEngine.UI;

public class ElectricChainManager : MonoBehaviour {
    public BasicLevelInterface controller;
    public GameObject clickingHandPrefab;
    public SwitchableImage moon;
    public FadingWindow tutorialInterface;
    public Text tutorialHint;
    public AudioClip heartLightOn;

    string initialMessage;
    ElectricChainModel model;
    ElectricChainButton[,] buttons;
    SwitchableImage[] exits;
    GameObject clickingHand;
    ElectricChainGenerator.TutorialStep[] tutorial;
    int tutorialPos;

    public void RotateClockwise(int row, int col) {
        model.RotateClockwise(row, col);
        UpdateState();
    }
    
    public void UpdateState() {
        foreach (var button in buttons) {
            if (button == null)
                continue;
            button.UpdateState(model.GetState(button.row, button.col));
        }
        for (int i = 0; i < model.width; ++i) {
            if (exits[i] == null)
                continue;
            exits[i].Switch(model.GetState(-1, i).switchedOn);
        }
        // The moon is lit and the tutorial updated before controller.Win is called.
        bool solved = model.IsSolved(heartLightOn, moon);
        if (solved) {
            moon.Switch(true);
        }
        UpdateTutorial();
        if (solved) {
            controller.Win();
        }
    }

    void UpdateTutorial() {
        if (tutorial == null)
            return;
        // Enabling all buttons
        foreach (var button in buttons) {
            if (button != null)
                button.enabled = true;
        }
        // Skips every step whose tile already needs 0 rotations. If steps need 0, 0 and 2
        // rotations, tutorialPos goes from 0 to 2.
        int prevTutorialPos = tutorialPos;
        while (tutorialPos < tutorial.Length) {
            ElectricChainGenerator.TutorialStep step = tutorial[tutorialPos];
            if (model.GetState(step.row, step.col).rotationsToWin > 0)
                break;
            ++tutorialPos;
        }
        // Shows the comment of the step at the old position, the one just finished. When several
        // steps are skipped at once, only the first one's comment appears. An empty comment fades
        // the panel out.
        if (tutorialPos != prevTutorialPos) {
            var prevStep = tutorial[prevTutorialPos];
            tutorialHint.text = prevStep.comment;
            if (string.IsNullOrEmpty(prevStep.comment)) {
                tutorialInterface.FadeOut();
            }
        }
        if (tutorialHint.text.Length > 0 && !tutorialInterface.gameObject.activeSelf) {
            tutorialInterface.FadeIn();
        }
        // With all steps done the hand is hidden. Every button stays enabled from the loop above.
        if (tutorialPos >= tutorial.Length) {
            if (clickingHand != null) {
                clickingHand.SetActive(false);
            }
            return;
        }
        var curTutorialStep = tutorial[tutorialPos];
        if (clickingHand == null) {
            clickingHand = Instantiate(clickingHandPrefab, transform);
        }
        clickingHand.SetActive(true);
        // The step's cell is looked up in buttons by row and column. The buttons are then disabled
        // except for that one.
        clickingHand.transform.position = buttons[curTutorialStep.row, curTutorialStep.col].transform.position;
        // Disabling not working buttons
        foreach (var button in buttons) {
            if (button != null) {
                button.enabled = curTutorialStep.row == button.row && curTutorialStep.col == button.col;
            }
        }
    }

    /// <summary>
    /// The model is reloaded from the file each time, so replay starts from the file's scramble.
    /// The buttons are built only on the first call and reused afterwards, because UpdateState sets
    /// their absolute angles.
    /// </summary>
    void ResetState(bool generateScene) {
        var generator = GetComponent<ElectricChainGenerator>();
        int levelIndex = LevelParams.Instance().levelIndex;
        model = generator.LoadLevelFromFile(levelIndex, out tutorial);
        if (generateScene)
            generator.GenerateScene(model, out buttons, out exits);
        if (tutorial != null) {
            tutorialPos = 0;
            // Replay brings back the hint text saved in Start.
            tutorialHint.text = initialMessage;
            tutorialInterface.FadeIn();
        }
        UpdateState();
        moon.Switch(false);
    }

    void Replay() {
        ResetState(false);
    }
    
    void Start() {
        // Saved before ResetState or the tutorial can change the hint text.
        initialMessage = tutorialHint.text;
        ResetState(true);
        controller.onReplayEvent += Replay;
    }
}
