/*
 * Runs one level of a grid word game. It loads the chip prefabs and the current level and lays the
 * chips on the grid. It turns a held pointer into a path of adjacent letter cells, or a tap into a
 * boost target, and on release runs the InputEnd coroutine chain. That chain scores, deletes
 * chips, drops and refills columns, updates the level task and checks for a win or loss. Update
 * reads input only while gameState is Play and isInputAccess is true; InputEnd clears
 * isInputAccess for the length of its sequence and sets it again only when the game goes on.
 * posSelectedList, posTargetList and posRemovedList carry cell positions between the input
 * handlers, the deletion coroutines and task counting, and coroutinePlayCount lets a bonus
 * activation wait for every chained bonus and bullet it started.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameController : MonoBehaviour
{
    /// <summary>
    /// Base fall step per frame in local units. FallChips multiplies it by each chip's SpeedFactor,
    /// which grows by Time.deltaTime every frame, so chips speed up as they fall: once the factor
    /// reaches 0.1 the chip moves 3 units per frame.
    /// </summary>
    private const float CHIP_MOVE_SPEED = 30f;

    [SerializeField] private InterfaceController interfaceController;
    [SerializeField] private TutorialController tutorialController;
    [SerializeField] private Grid grid;
    [SerializeField] private Line line;
    [SerializeField] private GameObject chipContainer;
    [SerializeField] private GameObject buletPrefab;
    [SerializeField] private GameObject keyPrefab;
    [SerializeField] private GameObject scoreFlyPrefab;
    [SerializeField] private GameObject textFlyPrefab;
    [SerializeField] private AnimationCurve chipBounceAnimationCurve;

    /// <summary>
    /// Only Play lets Update read input; Pause, Win and Loss all block it.
    /// </summary>
    public enum E_GameState { Play, Pause, Win, Loss }

    /// <summary>
    /// Indexed by the integer value of E_ChipType and filled in Awake.
    /// </summary>
    private GameObject[] chipPrefabs;

    private Level level;
    private Player player;

    private E_GameState gameState = E_GameState.Play;
    /// <summary>
    /// Boost chosen through SelectBoost. ClearVariables sets it to E_BoostType.Count, which matches
    /// no case in the switches of InputPosBoost or ActivationBoost.
    /// </summary>
    private E_BoostType currBoost;

    private bool isInputAccess;
    /// <summary>
    /// True while VerificationWord accepts the current selection as a word; InputEnd reads it to
    /// choose between the failure path and collecting the word.
    /// </summary>
    private bool isWordContains;
    private bool isBonusSelected;
    private bool isBoostSelected;
    /// <summary>
    /// Set by FillGrid when a parasite is placed and cleared by ActionParaside when none are left;
    /// it gates parasite spreading and parasite recounting in InputEnd.
    /// </summary>
    private bool isParasiteContains = false;
    /// <summary>
    /// Set by DeleteChip whenever a parasite is deleted during one InputEnd pass; InputEnd resets
    /// it at the start of the pass.
    /// </summary>
    private bool isParasiteRemoved;
    /// <summary>
    /// Raised at the end of CollectionWord to release WaitForCollectWord.
    /// </summary>
    private bool isWaitForCollectWordTriger;

    /// <summary>
    /// Letters of the selected letter chips in selection order, kept in step with posSelectedList.
    /// For a bonus or boost, posSelectedList holds the bonus cell or the boost targets and this
    /// stays empty.
    /// </summary>
    private string currWord = string.Empty;
    private List<Pos2> posSelectedList = new List<Pos2>();

    /// <summary>
    /// When not empty, VerificationWord accepts only this exact word instead of checking the
    /// dictionary. WaitForCollectWord sets it; Restart and CollectionWord clear it.
    /// </summary>
    private string targetWord = string.Empty;
    /// <summary>
    /// Cells marked Target that are deleted along with the move: the side neighbours of an accepted
    /// word or the targets of a selected bonus.
    /// </summary>
    private List<Pos2> posTargetList = new List<Pos2>();

    /// <summary>
    /// Cells emptied by DeleteChip in the current pass. InputEnd adds their count to a ChipsRemove
    /// task, and CollectionWord places a new bonus chip on the last one.
    /// </summary>
    private List<Pos2> posRemovedList = new List<Pos2>();

    /// <summary>
    /// Number of bonus activation and bullet coroutines still running; ActivationBonus() waits
    /// until it is back to zero.
    /// </summary>
    private int coroutinePlayCount;



    /// <summary>
    /// Filled by FindLongNext; each word maps to the path of the first place it was found.
    /// </summary>
    Dictionary<string, List<Pos2>> findWords = new Dictionary<string, List<Pos2>>();
    /// <summary>
    /// Word chosen by the Find boost. The default pair means no word is pending, and ShowFindWord
    /// and ClearFindWord then do nothing.
    /// </summary>
    KeyValuePair<string, List<Pos2>> findWord = new KeyValuePair<string, List<Pos2>>();


    /// <summary>
    /// Loads one prefab per chip type from Resources under "Chips/" plus the enum member name, then
    /// takes the level at LevelManager.CurrLevelIndex. Start skips the setup if that level is null.
    /// </summary>
    private void Awake()
    {
        chipPrefabs = new GameObject[(int)E_ChipType.Count];
        for (int loop = 0; loop < chipPrefabs.Length; loop++)
        {
            chipPrefabs[loop] = Resources.Load<GameObject>("Chips/" + (E_ChipType)loop);
        }

        level = LevelManager.GetLevel(LevelManager.CurrLevelIndex);
        player = new Player();
    }

    private void Start()
    {
        // Without a level there are no chips, rules or task to set up.
        if (level == null)
        {
            return;
        }

        Restart();
    }

    private void Update()
    {
        if (gameState != E_GameState.Play)
        {
            return;
        }

        if (isInputAccess)
        {
            // While a boost is selected, InputProcessBoost reacts only to presses that have just
            // begun; otherwise InputProcess follows a held drag.
            if (isBoostSelected == true)
            {
                InputProcessBoost();
            }
            else
            {
                InputProcess();
            }

            // The grid's cell selection look follows whether a touch or the left mouse button is
            // held.
            if (Input.touchCount > 0 || Input.GetKey(KeyCode.Mouse0))
            {
                grid.SelectCells();
            }
            else
            {
                grid.UnSelectCells();
            }
        }
    }

    /// <summary>
    /// Resets state and score, rebuilds the board from the level data and refreshes the interface
    /// and, when present, the tutorial.
    /// </summary>
    public void Restart()
    {
        // Stops any running InputEnd, Win or bonus chain so it cannot go on acting on the rebuilt
        // board.
        StopAllCoroutines();
        gameState = E_GameState.Play;
        isInputAccess = true;
        isParasiteContains = false;
        targetWord = string.Empty;

        player.score = 0;
        player.steps = 0;

        // The task is reset before FillGrid, because FillGrid only places chips and touches no
        // task counters.
        level.task.Reset();

        FillGrid(level.chips);

        interfaceController.Restart(level);

        // The tutorial controller is optional. Closed boosts are applied only when the interface
        // is a GameInterface.
        if (tutorialController != null)
        {
            var gameInterface = interfaceController as GameInterface;
            if (gameInterface != null)
            {
                gameInterface.SetClosedBoosts(tutorialController.GetClosedBoosts(level.index));
            }

            if (tutorialController.IsLevelTutorial(level.index))
            {
                tutorialController.Restart(level.index);
            }
        }
    }

    /// <summary>
    /// Rebuilds the board from a [col, row] array of chip data; null entries leave their cell
    /// empty. Old chip objects, the column buffers and the line are cleared first. Each chip type
    /// gets its prefab, a parent and a cell position, and letter and bonus chips also copy their
    /// settings.
    /// </summary>
    public void FillGrid(ChipBase[,] chips)
    {
        grid.ClearBufferContains();
        grid.DestroyChipObjects();

        line.Clear();

        // Every child of chipContainer is despawned through TrashMan before the new chips are
        // spawned into it.
        foreach (Transform child in chipContainer.transform)
        {
            TrashMan.despawn(child.gameObject);
        }

        // Only rows 0 to ROW_COUNT minus 1 come from level data; the spawn rows above stay empty
        // until CalculateChipsPosition fills them.
        for (int col = 0; col < Grid.COL_COUNT; col++)
        {
            for (int row = 0; row < Grid.ROW_COUNT; row++)
            {
                ChipBase chipBase = chips[col, row];
                if (chipBase == null)
                {
                    continue;
                }

                switch (chipBase.ChipType)
                {
                    case E_ChipType.Letter:

                        LetterChipBase letterChipBase = chipBase as LetterChipBase;

                        LetterChipObject letterChipObject = TrashMan.spawn(chipPrefabs[(int)E_ChipType.Letter]).GetComponent<LetterChipObject>();
                        letterChipObject.Initialize();
                        letterChipObject.transform.parent = chipContainer.transform;
                        letterChipObject.transform.localPosition = grid.GetCellLocalPosition(col, row);
                        letterChipObject.LetterLimit = letterChipBase.letterLimit;
                        letterChipObject.FreezeDegree = letterChipBase.freezeDegree;
                        letterChipObject.LockedDegree = letterChipBase.lockedDegree;

                        // A negative letterId asks Wordbook for a letter id; any other value is
                        // used as it is.
                        if (letterChipBase.letterId < 0)
                        {
                            letterChipObject.LetterId = Wordbook.Instance.GetLetterId();
                        }
                        else
                        {
                            letterChipObject.LetterId = letterChipBase.letterId;
                        }

                        grid.SetChipObject(letterChipObject, col, row);
                        break;

                    case E_ChipType.Bonus:

                        BonusChipBase bonusChipBase = chipBase as BonusChipBase;

                        BonusChipObject bonusChipObject = TrashMan.spawn(chipPrefabs[(int)E_ChipType.Bonus]).GetComponent<BonusChipObject>();
                        bonusChipObject.Initialize();
                        bonusChipObject.transform.parent = chipContainer.transform;
                        bonusChipObject.transform.localPosition = grid.GetCellLocalPosition(col, row);
                        bonusChipObject.BonusType = bonusChipBase.bonusType;

                        grid.SetChipObject(bonusChipObject, col, row);
                        break;

                    case E_ChipType.Block:

                        BlockChipObject blockChipObject = TrashMan.spawn(chipPrefabs[(int)E_ChipType.Block]).GetComponent<BlockChipObject>();
                        blockChipObject.Initialize();
                        blockChipObject.transform.parent = chipContainer.transform;
                        blockChipObject.transform.localPosition = grid.GetCellLocalPosition(col, row);

                        grid.SetChipObject(blockChipObject, col, row);
                        break;

                    case E_ChipType.Anchor:

                        AnchorChipObject anchorChipObject = TrashMan.spawn(chipPrefabs[(int)E_ChipType.Anchor]).GetComponent<AnchorChipObject>();
                        anchorChipObject.Initialize();
                        anchorChipObject.transform.parent = chipContainer.transform;
                        anchorChipObject.transform.localPosition = grid.GetCellLocalPosition(col, row);

                        grid.SetChipObject(anchorChipObject, col, row);
                        break;

                    case E_ChipType.Fixed:

                        FixedChipObject fixedChipObject = TrashMan.spawn(chipPrefabs[(int)E_ChipType.Fixed]).GetComponent<FixedChipObject>();
                        fixedChipObject.Initialize();
                        fixedChipObject.transform.parent = chipContainer.transform;
                        fixedChipObject.transform.localPosition = grid.GetCellLocalPosition(col, row);

                        grid.SetChipObject(fixedChipObject, col, row);
                        break;

                    case E_ChipType.Parasite:

                        ParasiteChipObject parasiteChipObject = TrashMan.spawn(chipPrefabs[(int)E_ChipType.Parasite]).GetComponent<ParasiteChipObject>();
                        parasiteChipObject.Initialize();
                        parasiteChipObject.transform.parent = chipContainer.transform;
                        parasiteChipObject.transform.localPosition = grid.GetCellLocalPosition(col, row);

                        grid.SetChipObject(parasiteChipObject, col, row);

                        // One placed parasite is enough to set the flag. FillGrid never clears it;
                        // Restart does that before calling.
                        isParasiteContains = true;
                        break;
                }
            }
        }

        // The selection and target lists may still hold positions from the previous board.
        // Clearing them resets whatever chips now sit at those positions to Normal and empties the
        // lists.
        ClearSelection();
        ClearTarget();
        ClearVariables();
        // Drops any pending Find word so ShowFindWord cannot highlight a path on the new board.
        findWord = default(KeyValuePair<string, List<Pos2>>);
    }


    /// <summary>
    /// Changes only the state; isInputAccess is left as it is.
    /// </summary>
    public void Pause()
    {
        gameState = E_GameState.Pause;
    }

    /// <summary>
    /// Also turns input back on. ContinueAddSteps and RemoveTopRows rely on this after InputEnd
    /// stopped with input disabled.
    /// </summary>
    public void Resume()
    {
        gameState = E_GameState.Play;
        isInputAccess = true;
    }

    /// <summary>
    /// Has no waits, so StartCoroutine(Loss()) finishes inside the call that starts it.
    /// </summary>
    public IEnumerator Loss()
    {
        ClearVariables();

        gameState = E_GameState.Loss;

        AudioManager.Instance.PlaySound(Config.SOUND_WINDOW_LOSS);

        interfaceController.ShowLoss();

        yield break;
    }

    /// <summary>
    /// Sets the Win state at once, which blocks input, then shows the win text, lets EndGame fire
    /// the remaining bonus chips, pays out unused steps, works out the stars and saves progress
    /// before showing the win window.
    /// </summary>
    private IEnumerator Win()
    {
        gameState = E_GameState.Win;

        yield return new WaitForSeconds(1.0f);

        AudioManager.Instance.PlaySound(Config.SOUND_WIN);

        var textFly = TrashMan.spawn(textFlyPrefab).GetComponent<TextFly>();
        textFly.Show("ПОБЕДА!", grid.GetCenterPosition());

        yield return new WaitForSeconds(1.5f);

        yield return EndGame();

        // Under a Steps rule each unused step becomes SCORE_ONE_STEP points, half a second apart.
        // With stepsLimit 20 and 17 steps used, the loop runs three times and the remaining-steps
        // display counts down 2, 1, 0.
        if (level.rule.RuleType == E_LevelRuleType.Steps)
        {
            var stepsRule = level.rule as StepsRule;
            if (stepsRule.stepsLimit - player.steps > 0)
            {
                textFly = TrashMan.spawn(textFlyPrefab).GetComponent<TextFly>();
                textFly.Show("БОНУСНЫЕ ОЧКИ", grid.GetCenterPosition());
            }

            while (stepsRule.stepsLimit - player.steps > 0)
            {
                yield return new WaitForSeconds(0.5f);

                AudioManager.Instance.PlaySound(Config.SOUND_BULETS[Random.Range(0, Config.SOUND_BULETS.Length)]);

                player.steps += 1;

                interfaceController.SetSteps(stepsRule.stepsLimit - player.steps);

                AddScore(Config.SCORE_ONE_STEP, grid.GetCenterPosition());
            }

            yield return new WaitForSeconds(1f);
        }

        yield return new WaitForSeconds(0.6f);

        // Thresholds are checked from highest to lowest, so the best band reached wins; a score
        // below scoreOneStar gives 0 stars.
        int stars = 0;
        if (player.score >= level.scoreThreeStar)
        {
            stars = 3;
        }
        else if (player.score >= level.scoreTwoStar)
        {
            stars = 2;
        }
        else if (player.score >= level.scoreOneStar)
        {
            stars = 1;
        }

        AudioManager.Instance.PlaySound(Config.SOUND_WINDOW_WIN);

        // Energy is granted while the stored star count is still zero, before this win's stars are
        // written below.
        if (level.Stars == 0)
        {
            Player.AddEnergy(1); // бонус
        }

        // Best score and stars are only ever raised. IsSync is cleared whenever either one
        // changes.
        if (level.BestScore < player.score)
        {
            level.BestScore = player.score;
            level.IsSync = false; // need to save
        }

        if (level.Stars < stars)
        {
            level.Stars = stars;
            level.IsSync = false; // need to save
        }

        // Unlocks the next level index if it is not open yet.
        if (!LevelManager.GetLevelIsOpen(level.index + 1))
        {
            LevelManager.SetLevelIsOpen(level.index + 1, true);
        }

        interfaceController.ShowWin(stars, player.score);
    }

    /// <summary>
    /// While a touch or the left mouse button is held, raycasts at the pointer each frame and
    /// passes the hit cell's Pos, or (-1, -1) for a miss, to InputPos. On release with a non-empty
    /// selection it starts InputEnd. That happens once per release: before its first yield InputEnd
    /// either empties the selection or clears isInputAccess, so the next frame does not start it
    /// again.
    /// </summary>
    private void InputProcess()
    {
        if (Input.touchCount > 0)
        {
            // A raycast with a zero direction tests only the point under the pointer.
            RaycastHit2D raycastHit2D = Physics2D.Raycast(CameraController.currCamera.ScreenToWorldPoint(Input.touches[0].position), Vector2.zero);
            if (raycastHit2D.collider != null && raycastHit2D.collider.tag == "Cell")
            {
                InputPos(raycastHit2D.collider.gameObject.GetComponent<Cell>().Pos);
            }
            else
            {
                // A miss is still reported so that InputPos can drop a selected bonus when the
                // pointer leaves it.
                InputPos(new Pos2(-1, -1));
            }
        }
        else if (Input.GetKey(KeyCode.Mouse0))
        {
            RaycastHit2D hit2d = Physics2D.Raycast(CameraController.currCamera.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
            if (hit2d.collider != null && hit2d.collider.tag == "Cell")
            {
                InputPos(hit2d.collider.gameObject.GetComponent<Cell>().Pos);
            }
            else
            {
                InputPos(new Pos2(-1, -1));
            }
        }
        else if (posSelectedList.Count > 0)
        {
            StartCoroutine(InputEnd());
        }
    }

    /// <summary>
    /// Reacts only to a touch that began this frame or a mouse press this frame, so one tap gives
    /// one boost input. Taps that miss every cell are ignored.
    /// </summary>
    private void InputProcessBoost()
    {
        if (Input.touchCount > 0 && Input.touches[0].phase == TouchPhase.Began)
        {
            RaycastHit2D raycastHit2D = Physics2D.Raycast(CameraController.currCamera.ScreenToWorldPoint(Input.touches[0].position), Vector2.zero);
            if (raycastHit2D.collider != null && raycastHit2D.collider.tag == "Cell")
            {
                InputPosBoost(raycastHit2D.collider.gameObject.GetComponent<Cell>().Pos);
            }
        }
        else if (Input.GetKeyDown(KeyCode.Mouse0))
        {
            RaycastHit2D hit2d = Physics2D.Raycast(CameraController.currCamera.ScreenToWorldPoint(Input.mousePosition), Vector2.zero);
            if (hit2d.collider != null && hit2d.collider.tag == "Cell")
            {
                InputPosBoost(hit2d.collider.gameObject.GetComponent<Cell>().Pos);
            }
        }
    }

    /// <summary>
    /// First CalculateChipsPosition reassigns cells in the grid and marks the chips that have to
    /// move. Then each frame every Move chip drops further until it passes its TargetPosition,
    /// snaps to it and plays a bounce from chipBounceAnimationCurve. The loop repeats until every
    /// chip on the grid, spawn rows included, reports Normal.
    /// </summary>
    private IEnumerator FallChips()
    {
        CalculateChipsPosition();

        bool isAllChipsStop = false;
        while (!isAllChipsStop)
        {
            isAllChipsStop = true;

            for (int col = 0; col < Grid.COL_COUNT; col++)
            {
                for (int row = 0; row < Grid.ROW_COUNT + Grid.SPAWN_COUNT; row++)
                {
                    ChipObject chipObject = grid.GetChipObject(col, row);
                    if (chipObject == null)
                    {
                        continue;
                    }

                    Vector3 position;
                    if (chipObject.ChipStatus == E_ChipStatus.Move)
                    {
                        chipObject.SpeedFactor += Time.deltaTime;
                        position = chipObject.transform.localPosition;
                        position.y -= CHIP_MOVE_SPEED * chipObject.SpeedFactor;
                        // The chip keeps falling while it is still above its target; the first
                        // step that would reach or pass the target snaps it onto the target
                        // instead.
                        if (position.y > chipObject.TargetPosition.y)
                        {
                            chipObject.transform.localPosition = position;
                        }
                        else
                        {
                            chipObject.transform.localPosition = chipObject.TargetPosition;
                            chipObject.ChipStatus = E_ChipStatus.Bounce;
                            chipObject.SpeedFactor = 0f;
                        }
                    }
                    else if (chipObject.ChipStatus == E_ChipStatus.Bounce)
                    {
                        chipObject.BounceFactor += Time.deltaTime;
                        position = chipObject.TargetPosition;
                        position.y += chipBounceAnimationCurve.Evaluate(chipObject.BounceFactor);
                        // The bounce lasts until the chip's accumulated BounceFactor reaches 0.37,
                        // after which it rests on its target.
                        if (chipObject.BounceFactor < 0.37f)
                        {
                            chipObject.transform.localPosition = position;
                        }
                        else
                        {
                            chipObject.transform.localPosition = chipObject.TargetPosition;
                            chipObject.ChipStatus = E_ChipStatus.Normal;
                            chipObject.BounceFactor = 0f;
                        }
                    }

                    if (chipObject.ChipStatus != E_ChipStatus.Normal)
                    {
                        isAllChipsStop = false;
                    }
                }
            }

            yield return null;
        }
    }

    /// <summary>
    /// Adds to the score and refreshes the display. Flying text appears only when a position other
    /// than the zero vector is given and a prefab is set, so a real position of exactly (0, 0, 0)
    /// shows no text.
    /// </summary>
    private void AddScore(int score, Vector3 position = default(Vector3))
    {
        player.score += score;

        interfaceController.SetScore(player.score);

        if (position != default(Vector3) && scoreFlyPrefab != null)
        {
            TextFly scoreFly = TrashMan.spawn(scoreFlyPrefab).GetComponent<TextFly>();
            scoreFly.Show(score.ToString(), position);
        }
    }

    /// <summary>
    /// Sets every still-present selected chip back to Normal, empties the selection and clears the
    /// drawn line.
    /// </summary>
    private void ClearSelection()
    {
        for (int loop = 0; loop < posSelectedList.Count; loop++)
        {
            ChipObject chipObject = grid.GetChipObject(posSelectedList[loop]);
            if (chipObject != null)
            {
                chipObject.ChipStatus = E_ChipStatus.Normal;
            }
        }

        posSelectedList.Clear();

        line.Clear();
    }

    /// <summary>
    /// Same as ClearSelection for the target cells, without touching the line.
    /// </summary>
    private void ClearTarget()
    {
        for (int loop = 0; loop < posTargetList.Count; loop++)
        {
            ChipObject chipObject = grid.GetChipObject(posTargetList[loop]);
            if (chipObject != null)
            {
                chipObject.ChipStatus = E_ChipStatus.Normal;
            }
        }

        posTargetList.Clear();
    }

    /// <summary>
    /// Resets the word and the mode flags only; the position lists are cleared by ClearSelection
    /// and ClearTarget.
    /// </summary>
    private void ClearVariables()
    {
        currWord = string.Empty;
        isWordContains = false;
        isBonusSelected = false;
        isBoostSelected = false;
        currBoost = E_BoostType.Count;
    }

    /// <summary>
    /// Works up each column. An empty cell takes the nearest chip above it unless a Fixed chip is
    /// met first, and the grid is updated at once while the visible move is left to FallChips. If
    /// the cell is still empty, no Fixed chip blocked it and the column buffer is positive, a new
    /// letter chip is spawned above and sent down. For a column empty at rows 1 and 2 with chips at
    /// 3 and 4: row 1 takes the chip from row 3, row 2 takes the one from row 4, and rows 3 and 4
    /// may then receive new chips.
    /// </summary>
    private void CalculateChipsPosition()
    {
        for (int col = 0; col < Grid.COL_COUNT; col++)
        {
            for (int row = 0; row < Grid.ROW_COUNT + Grid.SPAWN_COUNT; row++)
            {
                if (grid.GetChipObject(col, row) != null)
                {
                    continue;
                }

                bool blockContains = false;
                for (int rowEx = row; rowEx < Grid.ROW_COUNT + Grid.SPAWN_COUNT; rowEx++)
                {
                    ChipObject chipObjectEx = grid.GetChipObject(col, rowEx);
                    if (chipObjectEx == null)
                    {
                        continue;
                    }

                    // A Fixed chip never falls and stops chips above it from falling into gaps
                    // below it.
                    if (chipObjectEx.ChipType == E_ChipType.Fixed)
                    {
                        blockContains = true;
                        break;
                    }

                    chipObjectEx.TargetPosition = grid.GetCellLocalPosition(col, row);
                    chipObjectEx.ChipStatus = E_ChipStatus.Move;

                    grid.SetChipObject(chipObjectEx, col, row);
                    grid.SetChipObject(null, col, rowEx);
                    break;
                }

                // GetBufferContains(col) is how many new chips this column may still receive.
                // DeleteChip raises it under the Regular rule, InputEnd raises it under the
                // RowStep rule, and each spawn here lowers it by one.
                if (grid.GetChipObject(col, row) != null || blockContains || grid.GetBufferContains(col) == 0)
                {
                    continue;
                }

                Vector3 spawmPosition;
                float speedFactor = 0f;
                // When the cell below is already filled and its chip is still at or above the
                // respawn height, the new chip is placed 116 units above that chip and takes its
                // SpeedFactor, so the two fall as a stack. Reaching this point with row above 0
                // means row minus 1 holds a chip, because an empty lower cell would have been
                // skipped for a Fixed chip or an empty buffer that also skips this row.
                if (row > 0)
                {
                    ChipObject chipObject = grid.GetChipObject(col, row - 1);
                    if (chipObject.transform.localPosition.y >= grid.GetRespawnPosition(col).y)
                    {
                        spawmPosition = chipObject.transform.localPosition;
                        spawmPosition.y += 116f;
                        speedFactor = chipObject.SpeedFactor;
                    }
                    else
                    {
                        spawmPosition = grid.GetRespawnPosition(col);
                    }
                }
                else
                {
                    spawmPosition = grid.GetRespawnPosition(col);
                }

                LetterChipObject chipObjectNew = TrashMan.spawn(chipPrefabs[(int)E_ChipType.Letter]).GetComponent<LetterChipObject>();
                chipObjectNew.Initialize();
                chipObjectNew.transform.parent = chipContainer.transform;
                chipObjectNew.transform.localPosition = spawmPosition;
                chipObjectNew.TargetPosition = grid.GetCellLocalPosition(col, row);
                chipObjectNew.ChipStatus = E_ChipStatus.Move;
                chipObjectNew.SpeedFactor = speedFactor;
                chipObjectNew.LetterId = Wordbook.Instance.GetLetterId();

                grid.SetChipObject(chipObjectNew, col, row);
                grid.RemoveBufferContains(col);
            }
        }
    }

    /// <summary>
    /// Used after the steps window. Lowering player.steps raises the remaining count, stepsLimit
    /// minus steps: with limit 20 and 20 steps used, adding 5 leaves 5 steps.
    /// </summary>
    public void ContinueAddSteps(int steps)
    {
        Resume();

        player.steps -= steps;

        var stepsRule = level.rule as StepsRule;
        interfaceController.SetSteps(stepsRule.stepsLimit - player.steps);
    }

    /// <summary>
    /// Starts RemoveTopRows, which turns input back on when it finishes.
    /// </summary>
    public void ContinueRemoveRows(int rows)
    {
        StartCoroutine(RemoveTopRows(rows));
    }

    /// <summary>
    /// After one second, deletes every chip in the top rows that can be deleted with a boost and
    /// then resumes play. Rows run from ROW_COUNT, the row the DeadLine check looks at, downwards,
    /// so rows 2 covers rows ROW_COUNT and ROW_COUNT minus 1. The absolute delete also strips lock
    /// and freeze degrees.
    /// </summary>
    private IEnumerator RemoveTopRows(int rows)
    {
        yield return new WaitForSeconds(1);

        posTargetList.Clear();
        for (int row = Grid.ROW_COUNT; row > Grid.ROW_COUNT - rows; row--)
        {
            for (int col = 0; col < Grid.COL_COUNT; col++)
            {
                ChipObject chipObject = grid.GetChipObject(col, row);
                if (chipObject != null && chipObject.CanDeletedWithBoost())
                {
                    posTargetList.Add(new Pos2(col, row));
                }
            }
        }

        yield return DeleteChips(posTargetList, true);

        ClearSelection();
        ClearTarget();
        ClearVariables();

        Resume();
    }

    /// <summary>
    /// True only when input is on and no selection or targets are pending, so outside callers can
    /// tell the board is idle.
    /// </summary>
    public bool IsInputAccess()
    {
        if (isInputAccess &&
            posSelectedList.Count == 0 &&
            posTargetList.Count == 0)
        {
            return true;
        }

        return false;
    }
    /// <summary>
    /// Clears any selection and enters boost mode. Update then sends taps to InputPosBoost until
    /// the boost fires or is unselected.
    /// </summary>
    public void SelectBoost(E_BoostType boostType)
    {
        ClearSelection();
        ClearTarget();
        ClearVariables();

        line.Clear();

        currBoost = boostType;

        isBoostSelected = true;
    }

    /// <summary>
    /// Leaves boost mode in both the interface and this controller.
    /// </summary>
    public void UnselectBoost()
    {
        interfaceController.UnselectBoost();
        ClearSelection();
        ClearTarget();
        ClearVariables();
    }

    /// <summary>
    /// Sets targetWord and yields until CollectionWord raises the trigger. With the default empty
    /// word, any dictionary word collected releases it.
    /// </summary>
    public IEnumerator WaitForCollectWord(string word = "")
    {
        isWaitForCollectWordTriger = false;
        targetWord = word;

        while (!isWaitForCollectWordTriger)
        {
            yield return null;
        }

    }


    /// <summary>
    /// Runs a depth-first search from every visible cell to collect the dictionary words that can
    /// be traced on the board. It sorts them longest first and returns the first whose length meets
    /// the highest letter limit on its path, or a default pair when there is none. The ContextMenu
    /// attribute lets it be run from the Unity editor.
    /// </summary>
    [ContextMenu("FindLongWord")]
    KeyValuePair<string, List<Pos2>> FindLongWord()
    {
        findWords.Clear();

        for (int x = 0; x < Grid.COL_COUNT; x++)
        {
            for (int y = 0; y < Grid.ROW_COUNT; y++)
            {
                FindLongNext(new List<Pos2>(), new Pos2(x, y), string.Empty);
            }
        }

        if (findWords.Count == 0)
        {
            return new KeyValuePair<string, List<Pos2>>();
        }

        List<string> keys = new List<string>(findWords.Keys);
        // SortStringByLength receives its arguments as (y, x) and compares x to y, so the list
        // comes out longest first; ties fall in reverse string order.
        keys.Sort(new System.Comparison<string>(SortStringByLength));

        KeyValuePair<string, List<Pos2>> keyValuePair = new KeyValuePair<string, List<Pos2>>();
        foreach (string key in keys)
        {
            // A word is usable only if its length reaches the largest LetterLimit on its path,
            // which is never below WORD_LETTER_MIN.
            if (key.Length >= GetLetterLimit(findWords[key]))
            {
                keyValuePair = new KeyValuePair<string, List<Pos2>>(key, findWords[key]);
                break;
            }
        }

        return keyValuePair;
    }

    /// <summary>
    /// Extends the path by one cell. The search stops at cells that are not letter chips or that
    /// are locked. From two letters on, a branch ends when Wordbook.HasWords is false for the
    /// prefix, and a full word is stored only the first time it is met. Single letters are never
    /// stored but are still extended. Each branch gets its own copy of the path, so sibling
    /// branches do not share cells, and cells already on the path are skipped.
    /// </summary>
    void FindLongNext(List<Pos2> posList, Pos2 nextPos, string prefix)
    {
        LetterChipObject letterChipObject = grid.GetChipObject(nextPos) as LetterChipObject;
        if (letterChipObject == null || letterChipObject.LockedDegree > 0)
        {
            return;
        }

        posList.Add(nextPos);
        prefix += Wordbook.Instance.letters[letterChipObject.LetterId];

        if (posList.Count > 1)
        {
            if (!Wordbook.Instance.HasWords(prefix))
            {
                return;
            }

            if (Wordbook.Instance.HasWord(prefix) && !findWords.ContainsKey(prefix))
            {
                findWords.Add(prefix, posList);
            }
        }

        var posNext = grid.GetPosAround(nextPos);
        for (int loop = 0; loop < posNext.Count; loop++)
        {
            if (posList.Contains(posNext[loop]))
            {
                continue;
            }

            FindLongNext(new List<Pos2>(posList), posNext[loop], prefix);
        }
    }

    /// <summary>
    /// Comparer for List.Sort. A null x sorts after y and a null y sorts after x; otherwise the
    /// longer string sorts first.
    /// </summary>
    int SortStringByLength(string y, string x)
    {
        if (x == null)
        {
            if (y == null)
            {
                return 0;
            }

            return -1;
        }

        if (y == null)
        {
            return 1;
        }

        int diff = x.Length.CompareTo(y.Length);
        if (diff != 0)
        {
            return diff;
        }

        return x.CompareTo(y);
    }

    /// <summary>
    /// Shows the pending Find word with a score of its length squared and marks each of its chips
    /// with SetFind. InputEnd calls it after a rejected word, and ActivationBoost calls it for the
    /// Find boost.
    /// </summary>
    void ShowFindWord()
    {
        if (findWord.Equals(default(KeyValuePair<string, List<Pos2>>)))
        {
            return;
        }

        interfaceController.ShowCollectWord(findWord.Key, findWord.Key.Length * findWord.Key.Length);
        for (int loop = 0; loop < findWord.Value.Count; loop++)
        {
            var chipObject = grid.GetChipObject(findWord.Value[loop]) as LetterChipObject;
            chipObject.SetFind();
        }
    }
    /// <summary>
    /// Does nothing when no Find word is pending; otherwise it goes over the word's chips and then
    /// drops the word.
    /// </summary>
    void ClearFindWord()
    {
        if (findWord.Equals(default(KeyValuePair<string, List<Pos2>>)))
        {
            return;
        }

        for (int loop = 0; loop < findWord.Value.Count; loop++)
        {
            var chipObject = grid.GetChipObject(findWord.Value[loop]) as LetterChipObject;

            if (chipObject.ChipStatus == E_ChipStatus.Normal)
            {
                chipObject.ChipStatus = E_ChipStatus.Normal;
            }
        }

        findWord = default(KeyValuePair<string, List<Pos2>>);
    }
    /// <summary>
    /// Handles one frame of a drag. With a bonus selected, leaving the bonus cell, even by missing
    /// the board, cancels the whole selection. Moving back onto the second-to-last cell takes the
    /// last letter off, and other cells already in the path are ignored. A new cell must be beside
    /// the last one and selectable. A bonus chip is accepted only as the first cell and starts
    /// bonus mode; a letter chip extends the word and its line.
    /// </summary>
    private void InputPos(Pos2 inputPos)
    {
        ChipObject chipObject = null;

        if (isBonusSelected)
        {
            if (inputPos != posSelectedList[0])
            {
                ClearSelection();
                ClearTarget();
                ClearVariables();
            }

            return;
        }

        // (-1, -1) from a missed raycast matters only for the bonus case above.
        if (inputPos.x < 0)
        {
            return;
        }

        if (posSelectedList.Contains(inputPos))
        {
            if (posSelectedList.Count > 1 && inputPos == posSelectedList[posSelectedList.Count - 2])
            {
                chipObject = grid.GetChipObject(posSelectedList[posSelectedList.Count - 1]);
                chipObject.ChipStatus = E_ChipStatus.Normal;

                currWord = currWord.Remove(currWord.Length - 1);
                posSelectedList.RemoveAt(posSelectedList.Count - 1);

                line.RemoveLast();

                VerificationWord();
            }
            else
            {
                return;
            }
        }

        // Only a cell beside the last selected cell can extend the path.
        if (posSelectedList.Count > 0 && !grid.IsBeside(inputPos, posSelectedList[posSelectedList.Count - 1]))
        {
            return;
        }

        chipObject = grid.GetChipObject(inputPos);
        if (chipObject == null || !chipObject.CanSelected())
        {
            return;
        }

        // A bonus is only taken as the first cell. Its targets are marked now and kept in
        // posTargetList, which ActivationBonus later uses instead of working them out again.
        if (posSelectedList.Count == 0 && chipObject.ChipType == E_ChipType.Bonus)
        {
            BonusChipObject bonusChipObject = grid.GetChipObject(inputPos) as BonusChipObject;
            bonusChipObject.ChipStatus = E_ChipStatus.Select;

            posSelectedList.Add(inputPos);

            isBonusSelected = true;
            posTargetList = GetBonusTargets(bonusChipObject.BonusType, inputPos);
        }
        else if (chipObject.ChipType == E_ChipType.Letter)
        {
            LetterChipObject letterChipObject = grid.GetChipObject(inputPos) as LetterChipObject;
            letterChipObject.ChipStatus = E_ChipStatus.Select;

            posSelectedList.Add(inputPos);

            currWord += Wordbook.Instance.letters[letterChipObject.LetterId];
            line.Add(grid.GetCellLocalPosition(inputPos));

            VerificationWord();
        }
    }

    /// <summary>
    /// Handles one tap while a boost is selected. Swap marks up to two deletable cells, and a tap
    /// on a marked cell unmarks it; the second distinct cell starts InputEnd. Break ignores the
    /// tapped cell and marks every letter chip in the visible rows whose CanDeleted is false, or
    /// cancels the boost if there are none. Remove takes the one tapped cell. Find searches the
    /// board for a word.
    /// </summary>
    public void InputPosBoost(Pos2 inputPos)
    {
        ChipObject chipObject = null;

        switch (currBoost)
        {
            case E_BoostType.Swap:
                if (posSelectedList.Contains(inputPos))
                {
                    chipObject = grid.GetChipObject(inputPos);

                    chipObject.ChipStatus = E_ChipStatus.Normal;
                    posSelectedList.Remove(inputPos);
                }
                else
                {
                    chipObject = grid.GetChipObject(inputPos);
                    if (chipObject == null || !chipObject.CanDeletedWithBoost())
                    {
                        return;
                    }

                    chipObject.ChipStatus = E_ChipStatus.Target;
                    posSelectedList.Add(inputPos);

                    if (posSelectedList.Count < 2)
                    {
                        return;
                    }

                    StartCoroutine(InputEnd());
                }
                break;

            case E_BoostType.Break:
                for (int col = 0; col < Grid.COL_COUNT; col++)
                {
                    for (int row = 0; row < Grid.ROW_COUNT; row++)
                    {
                        chipObject = grid.GetChipObject(col, row);
                        if (chipObject != null && chipObject.ChipType == E_ChipType.Letter && !chipObject.CanDeleted())
                        {
                            chipObject.ChipStatus = E_ChipStatus.Target;
                            posSelectedList.Add(new Pos2(col, row));
                        }
                    }
                }

                if (posSelectedList.Count == 0)
                {
                    UnselectBoost();
                }
                else
                {
                    StartCoroutine(InputEnd());
                }
                break;

            case E_BoostType.Remove:
                chipObject = grid.GetChipObject(inputPos);
                if (chipObject == null || !chipObject.CanDeletedWithBoost())
                {
                    return;
                }

                chipObject.ChipStatus = E_ChipStatus.Target;
                posSelectedList.Add(inputPos);

                StartCoroutine(InputEnd());
                break;

            case E_BoostType.Find:
                // Input stays off while the message window is open; the cancel handler and the
                // no-word handler turn it back on.
                isInputAccess = false;

                findWord = FindLongWord();

                if (findWord.Equals(default(KeyValuePair<string, List<Pos2>>)))
                {
                    var messageWindow = WindowManager.Instance.GetWindow<MessageWindow>();
                    messageWindow.clickOkButtonEvent += () => { UnselectBoost(); isInputAccess = true; messageWindow.Hide(true); };
                    messageWindow.Show("Поиск слова", "Слово не найдено, бустер не использован", true);
                }
                else
                {
                    // A word shorter than five letters asks for confirmation before the boost is
                    // used; cancelling drops the found word and leaves the boost unused.
                    if (findWord.Key.Length < 5)
                    {
                        var messageWindow = WindowManager.Instance.GetWindow<MessageWindow>();
                        messageWindow.clickCancelButtonEvent += () => { messageWindow.Hide(true); UnselectBoost(); isInputAccess = true; ClearFindWord(); };
                        messageWindow.clickOkButtonEvent += () => { messageWindow.Hide(true); StartCoroutine(InputEnd()); };
                        messageWindow.Show("Поиск слова", string.Format("Найдено слово из {0} букв, продолжить? Бустер будет использован", findWord.Key.Length), true);
                    }
                    else
                    {
                        StartCoroutine(InputEnd());
                    }
                }
                break;
        }
    }

    /// <summary>
    /// Sets isWordContains for the current selection. With a targetWord, only an exact match
    /// counts. Otherwise the word must be at least as long as the selection's letter limit and be
    /// in the dictionary. Every selected chip is then restyled, and for an accepted word its side
    /// neighbours are marked as targets. The collect panel shows a preview score of length squared,
    /// 16 for four letters, or 0.
    /// </summary>
    private void VerificationWord()
    {
        isWordContains = false;

        if (!string.IsNullOrEmpty(targetWord))
        {
            if (targetWord == currWord)
            {
                // Words under five letters get the three-match sound and longer ones the
                // five-match sound.
                if (currWord.Length < 5)
                {
                    AudioManager.Instance.PlaySound(Config.SOUND_MATCH_3);
                }
                else
                {
                    AudioManager.Instance.PlaySound(Config.SOUND_MATCH_5);
                }

                isWordContains = true;
            }
        }
        else if (currWord.Length >= GetLetterLimit(posSelectedList) && Wordbook.Instance.Contains(currWord))
        {
            if (currWord.Length < 5)
            {
                AudioManager.Instance.PlaySound(Config.SOUND_MATCH_3);
            }
            else
            {
                AudioManager.Instance.PlaySound(Config.SOUND_MATCH_5);
            }

            isWordContains = true;
        }

        if (!isWordContains)
        {
            AudioManager.Instance.PlaySound(Config.SOUND_SELECT_1);
        }

        for (int loop = 0; loop < posSelectedList.Count; loop++)
        {
            LetterChipObject chipObject = grid.GetChipObject(posSelectedList[loop]) as LetterChipObject;
            chipObject.ChipStatus = E_ChipStatus.Select;
            chipObject.SetSituation(currWord.Length, isWordContains);
        }

        // Earlier targets are dropped on every change, so side targets always follow the current
        // path.
        ClearTarget();

        if (isWordContains)
        {
            List<Pos2> posList = grid.GetPosSide(posSelectedList);
            for (int loop = 0; loop < posList.Count; loop++)
            {
                ChipObject chipObject = grid.GetChipObject(posList[loop]);
                // Only Normal chips become targets, which leaves out the selected chips
                // themselves.
                if (chipObject != null && chipObject.ChipStatus == E_ChipStatus.Normal && chipObject.CanTargetSide())
                {
                    posTargetList.Add(posList[loop]);
                    chipObject.ChipStatus = E_ChipStatus.Target;
                }
            }
        }

        interfaceController.ShowCollectWord(currWord, isWordContains ? currWord.Length * currWord.Length : 0);
    }

    /// <summary>
    /// Returns the largest LetterLimit on the path, but never less than WORD_LETTER_MIN. With a
    /// minimum of 3 and chips limited to 0 and 5 it returns 5. Every position is read as a letter
    /// chip.
    /// </summary>
    private int GetLetterLimit(List<Pos2> posList)
    {
        int letterLimit = Wordbook.WORD_LETTER_MIN;
        for (int loop = 0; loop < posList.Count; loop++)
        {
            var chipObject = grid.GetChipObject(posList[loop]) as LetterChipObject;
            if (chipObject.LetterLimit > letterLimit)
            {
                letterLimit = chipObject.LetterLimit;
            }
        }
        return letterLimit;
    }

    /// <summary>
    /// Picks the cells a bonus type reaches: around the cell for Bomb, the row for Row, random
    /// cells for Firework. It then keeps only Normal chips that accept bonus targeting and marks
    /// them Target.
    /// </summary>
    private List<Pos2> GetBonusTargets(E_BonusType bonusType, Pos2 pos)
    {
        List<Pos2> posTargetList = null;

        switch (bonusType)
        {
            case E_BonusType.Bomb:
                posTargetList = grid.GetPosAround(pos);
                break;
            case E_BonusType.Row:
                posTargetList = grid.GetPosRow(pos);
                break;
            case E_BonusType.Firework:
                posTargetList = grid.GetPosRandom(pos);
                break;
        }

        for (int loop = 0; loop < posTargetList.Count; loop++)
        {
            ChipObject chipObject = grid.GetChipObject(posTargetList[loop]);
            if (chipObject != null && chipObject.ChipStatus == E_ChipStatus.Normal && chipObject.CanTargetBonus())
            {
                chipObject.ChipStatus = E_ChipStatus.Target;
            }
            else
            {
                // Removing in place and stepping the index back keeps the loop from skipping the
                // element that moves into this slot.
                posTargetList.RemoveAt(loop);
                loop--;
            }
        }

        return posTargetList;
    }

    /// <summary>
    /// Finishes a move. A rejected word is dropped with a sound, and the Find word, if any, is
    /// shown. Otherwise input is turned off and the steps run in order: count a step for word
    /// moves, collect the word, fire the bonus or boost, update the task, drop chips, collect
    /// anchors and spread parasites. Then it checks for a win, adds a row under the RowStep rule
    /// and checks for a loss. Input comes back on only if none of these end the move.
    /// </summary>
    private IEnumerator InputEnd()
    {
        line.Clear();
        interfaceController.HideCollectWord();

        if (!isWordContains && !isBonusSelected && !isBoostSelected)
        {
            AudioManager.Instance.PlaySound(Config.SOUND_FALSE);
            ClearSelection();
            ClearTarget();
            ClearVariables();
            ShowFindWord();
            yield break;
        }

        isInputAccess = false;
        isParasiteRemoved = false;
        posRemovedList.Clear();

        // Only word moves cost a step; bonus and boost moves are free.
        if (!isBonusSelected && !isBoostSelected)
        {
            player.steps += 1;
            if (level.rule.RuleType == E_LevelRuleType.Steps)
            {
                var stepsRule = level.rule as StepsRule;
                interfaceController.SetSteps(stepsRule.stepsLimit - player.steps);
            }
        }


        // The Find boost keeps findWord, because ActivationBoost shows it after this point.
        if (currBoost != E_BoostType.Find)
        {
            ClearFindWord();
        }

        if (isWordContains)
        {
            yield return CollectionWord();
        }

        if (isBonusSelected)
        {
            yield return ActivationBonus();
        }
        else if (isBoostSelected)
        {
            yield return ActivationBoost();
        }

        switch (level.task.TaskType)
        {
            case E_LevelTaskType.StepsMake:
                StepsMakeTask stepsMakeTask = level.task as StepsMakeTask;
                stepsMakeTask.steps = player.steps;
                break;
            case E_LevelTaskType.ChipsRemove:
                ChipsRemoveTask chipsRemoveTask = level.task as ChipsRemoveTask;
                // Counts the cells emptied in this pass. ActivationBonus() clears the list when it
                // starts, so a bonus move counts only what its activation removed.
                chipsRemoveTask.chipsCollected += posRemovedList.Count;
                break;
            case E_LevelTaskType.WordsCollect:
                WordsCollectTask wordsCollectTask = level.task as WordsCollectTask;
                // Bonus and boost moves leave currWord empty, so only words collected by the
                // player count here.
                if (currWord.Length >= wordsCollectTask.lettersCount)
                {
                    wordsCollectTask.wordCollected += 1;
                }
                break;
            case E_LevelTaskType.WordsFind:
                WordsFindTask wordsFindTask = level.task as WordsFindTask;
                for (int loop = 0; loop < wordsFindTask.words.Length; loop++)
                {
                    if (currWord == wordsFindTask.words[loop])
                    {
                        wordsFindTask.isWordFinds[loop] = true;
                    }
                }
                break;
            case E_LevelTaskType.ParasitesRemove:
                // Parasites are recounted on the visible rows only when one was deleted in this
                // pass.
                if (isParasiteContains && isParasiteRemoved)
                {
                    ParasitesRemoveTask parasitesRemoveTask = level.task as ParasitesRemoveTask;
                    parasitesRemoveTask.parasiteCount = 0;
                    for (int col = 0; col < Grid.COL_COUNT; col++)
                    {
                        for (int row = 0; row < Grid.ROW_COUNT; row++)
                        {
                            ChipObject chipObject = grid.GetChipObject(col, row);
                            if (chipObject != null && chipObject.ChipType == E_ChipType.Parasite)
                            {
                                parasitesRemoveTask.parasiteCount += 1;
                            }
                        }
                    }
                }
                break;

        }

        interfaceController.SetLevelTaskValue(level.task.GetDescription());

        yield return FallChips();

        if (level.task.TaskType == E_LevelTaskType.AnchorDown)
        {
            yield return ActionAnchor();
        }

        // Parasites spread only after a word move that deleted no parasite.
        if (isParasiteContains && !isParasiteRemoved && !isBonusSelected && !isBoostSelected)
        {
            yield return ActionParaside();
        }

        // The win check comes before the RowStep row, so a winning move adds no new row.
        if (level.task.IsComplete())
        {
            StartCoroutine(Win());
            yield break;
        }

        if (level.rule.LevelAddChipsType == E_LevelAddChipsType.RowStep && !isBonusSelected && !isBoostSelected)
        {
            for (int col = 0; col < Grid.COL_COUNT; col++)
            {
                // Row ROW_COUNT minus 1 is the top visible row. A column whose top visible cell
                // holds a Fixed chip gets no new chip.
                ChipObject chipObject = grid.GetChipObject(col, Grid.ROW_COUNT - 1);
                if (chipObject == null || chipObject.ChipType != E_ChipType.Fixed)
                {
                    grid.AddBufferContains(col);
                }
            }

            yield return FallChips();
        }

        ClearSelection();
        ClearTarget();
        ClearVariables();

        switch (level.rule.RuleType)
        {
            case E_LevelRuleType.Steps:
                var stepsRule = level.rule as StepsRule;
                // Once the steps run out, a GameInterface offers the steps window and pauses, and
                // ContinueAddSteps can resume play; any other interface ends in Loss. In both
                // cases isInputAccess stays off.
                if (player.steps >= stepsRule.stepsLimit)
                {
                    if (interfaceController is GameInterface)
                    {
                        (interfaceController as GameInterface).ShowStepsWindow();
                        gameState = E_GameState.Pause;
                    }
                    else
                    {
                        StartCoroutine(Loss());
                    }
                    yield break;
                }
                break;

            case E_LevelRuleType.DeadLine:
                for (int col = 0; col < Grid.COL_COUNT; col++)
                {
                    // Row ROW_COUNT is the first row above the visible grid. A chip left there
                    // after the fall triggers the rows window or Loss.
                    if (grid.GetChipObject(col, Grid.ROW_COUNT) != null)
                    {
                        if (interfaceController is GameInterface)
                        {
                            (interfaceController as GameInterface).ShowRowsWindow();
                            gameState = E_GameState.Pause;
                        }
                        else
                        {
                            StartCoroutine(Loss());
                        }
                        yield break;
                    }
                }
                break;
        }

        isInputAccess = true;
    }

    /// <summary>
    /// Fires the bonus chips left on the board one at a time. Each time it scans columns then rows,
    /// activates the first bonus found, drops chips, and starts the scan again because the board
    /// has changed. It ends when a full scan finds no bonus.
    /// </summary>
    private IEnumerator EndGame()
    {
        ClearSelection();
        ClearTarget();
        ClearVariables();

        bool isBonusContains = true;
        while (isBonusContains)
        {
            isBonusContains = false;

            for (int col = 0; col < Grid.COL_COUNT; col++)
            {
                for (int row = 0; row < Grid.ROW_COUNT; row++)
                {
                    BonusChipObject chipObject = grid.GetChipObject(col, row) as BonusChipObject;
                    if (chipObject != null)
                    {
                        isBonusContains = true;
                        posSelectedList.Add(new Pos2(col, row));

                        yield return ActivationBonus();

                        posSelectedList.Clear();

                        yield return FallChips();

                        break;
                    }
                }

                if (isBonusContains)
                {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Scores the word at length squared, so a five-letter word gives 25, and deletes its letters.
    /// It may then drop a new bonus on the last emptied cell, deletes the side targets, shows
    /// praise for longer words and records hidden words. Finally it releases WaitForCollectWord.
    /// </summary>
    private IEnumerator CollectionWord()
    {
        AddScore(currWord.Length * currWord.Length, grid.GetCellPosition(posSelectedList[0]));

        yield return DeleteChips(posSelectedList);

        // A bonus is made only outside the RowStep rule, for words over four letters, and only
        // when at least one cell was actually emptied; locked or frozen letters may only lose a
        // degree.
        if (level.rule.LevelAddChipsType != E_LevelAddChipsType.RowStep && currWord.Length > 4 && posRemovedList.Count > 0)
        {
            AudioManager.Instance.PlaySound(Config.SOUND_BONUS_CREATE);

            Pos2 pos = posRemovedList[posRemovedList.Count - 1];

            BonusChipObject chipObjectNew = TrashMan.spawn(chipPrefabs[(int)E_ChipType.Bonus]).GetComponent<BonusChipObject>();
            chipObjectNew.Initialize();
            chipObjectNew.transform.parent = chipContainer.transform;
            chipObjectNew.transform.localPosition = grid.GetCellLocalPosition(pos);
            chipObjectNew.ChipStatus = E_ChipStatus.Normal;

            // Length decides the type: 5 letters give Bomb, 6 give Row, and 7 or more give
            // Firework.
            if (currWord.Length >= 7)
            {
                chipObjectNew.BonusType = E_BonusType.Firework;
            }
            else if (currWord.Length == 6)
            {
                chipObjectNew.BonusType = E_BonusType.Row;
            }
            else if (currWord.Length == 5)
            {
                chipObjectNew.BonusType = E_BonusType.Bomb;
            }

            chipObjectNew.PlayCreate();

            grid.SetChipObject(chipObjectNew, pos);
            // DeleteChip raised this column's buffer for the emptied cell. Since the new bonus
            // fills that cell, the buffer is lowered again so no extra chip spawns.
            if (level.rule.LevelAddChipsType == E_LevelAddChipsType.Regular)
            {
                grid.RemoveBufferContains(pos.x);
            }
        }

        yield return DeleteChips(posTargetList, false);

        // Praise goes by length: over 7, over 6, over 5 and over 4 letters each get their own
        // voice line and text.
        if (currWord.Length > 7)
        {
            AudioManager.Instance.PlaySound("Voice/Other/Amazing");

            var textFly = TrashMan.spawn(textFlyPrefab).GetComponent<TextFly>();
            textFly.Show("ПОРАЗИТЕЛЬНО", grid.GetCenterPosition());
        }
        else if (currWord.Length > 6)
        {
            AudioManager.Instance.PlaySound("Voice/Other/Fine");

            var textFly = TrashMan.spawn(textFlyPrefab).GetComponent<TextFly>();
            textFly.Show("ПРЕВОСХОДНО", grid.GetCenterPosition());
        }
        else if (currWord.Length > 5)
        {
            AudioManager.Instance.PlaySound("Voice/Other/Ingeniously");

            var textFly = TrashMan.spawn(textFlyPrefab).GetComponent<TextFly>();
            textFly.Show("ГЕНИАЛЬНО", grid.GetCenterPosition());
        }
        else if (currWord.Length > 4)
        {
            AudioManager.Instance.PlaySound("Voice/Other/Excellent");

            var textFly = TrashMan.spawn(textFlyPrefab).GetComponent<TextFly>();
            textFly.Show("ОТЛИЧНО", grid.GetCenterPosition());
        }

        // Hidden words are handled only with a GameInterface and only the first time each is
        // collected. The one word compared against here is marked found but not added to
        // foundWords.
        if (interfaceController is GameInterface && HiddenManager.Instance.IsContains(currWord) && !HiddenManager.Instance.GetStatus(currWord))
        {
            HiddenManager.Instance.SetStatus(currWord, true);

            if (currWord != "лодка")
            {
                HiddenManager.Instance.foundWords.Add(currWord);
            }

            (interfaceController as GameInterface).ShowHiddenPanel(currWord);
        }

        targetWord = string.Empty;
        isWaitForCollectWordTriger = true;
    }

    /// <summary>
    /// Resets the chain counter and the removed list, then deletes the selected bonus cell.
    /// DeleteChip starts ActivationBonus(pos), which raises coroutinePlayCount before its first
    /// yield, and DeleteChip then waits 0.15 s, so the counter is above zero when the wait loop
    /// starts. The loop ends after every chained activation and bullet has finished.
    /// </summary>
    private IEnumerator ActivationBonus()
    {
        coroutinePlayCount = 0;
        posRemovedList.Clear();

        yield return DeleteChip(posSelectedList[0]);

        while (coroutinePlayCount > 0)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Fires one bonus. Targets the player already marked in posTargetList are used once and
    /// cleared, so a bonus reached through a chain works out its own targets. The score is the
    /// target count plus one for the bonus itself. A Firework fires one bullet coroutine per
    /// target, 0.1 s apart; the other types delete their targets in sequence. A target that is
    /// itself a bonus starts a further activation through DeleteChip.
    /// </summary>
    private IEnumerator ActivationBonus(Pos2 bonusPos)
    {
        coroutinePlayCount++;

        List<Pos2> posList = null;
        // Read before the first wait, because DeleteChip has already emptied this cell by then.
        // The object is still held here for its type and position.
        BonusChipObject bonusChipObject = grid.GetChipObject(bonusPos) as BonusChipObject;

        if (posTargetList.Count == 0)
        {
            posList = GetBonusTargets(bonusChipObject.BonusType, bonusPos);
        }
        else
        {
            posList = new List<Pos2>(posTargetList);
            posTargetList.Clear();
        }

        yield return new WaitForSeconds(0.3f);

        AddScore(posList.Count + 1, bonusChipObject.transform.position);

        if (bonusChipObject.BonusType == E_BonusType.Firework)
        {
            for (int loop = 0; loop < posList.Count; loop++)
            {
                StartCoroutine(ShotBulet(bonusPos, posList[loop]));

                yield return new WaitForSeconds(0.1f);
            }
        }
        else
        {
            yield return DeleteChips(posList);
        }

        coroutinePlayCount--;
    }

    /// <summary>
    /// Uses up one of the current boost before its effect plays.
    /// </summary>
    private IEnumerator ActivationBoost()
    {
        Player.AddBoost(currBoost, -1);

        yield return new WaitForSeconds(0.15f);

        switch (currBoost)
        {
            case E_BoostType.Swap:

                AudioManager.Instance.PlaySound(Config.SOUND_BOOST_SWAP);

                ChipObject chipObject0 = grid.GetChipObject(posSelectedList[0]);
                ChipObject chipObject1 = grid.GetChipObject(posSelectedList[1]);

                chipObject0.ChipStatus = E_ChipStatus.Normal;
                chipObject1.ChipStatus = E_ChipStatus.Normal;

                // The factor rises by twice the frame time, so the swap takes about half a second,
                // roughly 30 frames at 60 fps. The z values -10 and -20 keep both chips in front
                // of the board and apart from each other while they cross.
                for (float factor = 0f; factor <= 1.0f; factor += 2 * Time.deltaTime)
                {
                    Vector3 localPosition = Vector3.Slerp(grid.GetCellLocalPosition(posSelectedList[0]), grid.GetCellLocalPosition(posSelectedList[1]), factor);
                    localPosition.z = -10;
                    chipObject0.transform.localPosition = localPosition;

                    localPosition = Vector3.Slerp(grid.GetCellLocalPosition(posSelectedList[1]), grid.GetCellLocalPosition(posSelectedList[0]), factor);
                    localPosition.z = -20;
                    chipObject1.transform.localPosition = localPosition;

                    yield return null;
                }

                chipObject0.transform.localPosition = grid.GetCellLocalPosition(posSelectedList[1]);
                chipObject1.transform.localPosition = grid.GetCellLocalPosition(posSelectedList[0]);

                // The grid entries are swapped only after the animation, and each chip ends on the
                // other's cell.
                grid.SetChipObject(chipObject0, posSelectedList[1]);
                grid.SetChipObject(chipObject1, posSelectedList[0]);
                break;

            case E_BoostType.Break:

                AddScore(posSelectedList.Count, grid.GetCenterPosition());

                yield return DeleteChips(posSelectedList, false);
                break;

            case E_BoostType.Remove:

                // Remove deletes an ordinary chip outright, lock and freeze included. A bonus is
                // fired instead, through ActivationBonus() on the same selected cell.
                ChipObject chipObject = grid.GetChipObject(posSelectedList[0]);
                switch (chipObject.ChipType)
                {
                    default:
                        yield return DeleteChip(posSelectedList[0], true);

                        AddScore(Config.SCORE_ONE_CHIP, chipObject.transform.position);
                        break;

                    case E_ChipType.Bonus:
                        yield return ActivationBonus();
                        break;
                }
                break;

            case E_BoostType.Find:

                ShowFindWord();

        break;
        }

        interfaceController.UnselectBoost();
    }

    /// <summary>
    /// Counts itself in coroutinePlayCount for as long as its bullet flies, 0.5 s, and until the
    /// target has been deleted, so ActivationBonus() waits for it.
    /// </summary>
    private IEnumerator ShotBulet(Pos2 startPos, Pos2 targetPos)
    {
        coroutinePlayCount++;

        AudioManager.Instance.PlaySound(Config.SOUND_BULETS[Random.Range(0, Config.SOUND_BULETS.Length)]);

        Bulet bulet = TrashMan.spawn(buletPrefab).GetComponent<Bulet>();
        bulet.Init(grid.GetCellPosition(startPos), grid.GetCellPosition(targetPos), 0.5f);

        yield return new WaitForSeconds(0.5f);

        yield return DeleteChip(targetPos);

        coroutinePlayCount--;
    }

    /// <summary>
    /// Deletes the cells one after another, waiting for each deletion before the next.
    /// </summary>
    private IEnumerator DeleteChips(List<Pos2> posList, bool absolute = false)
    {
        for (int loop = 0; loop < posList.Count; loop++)
        {
            yield return DeleteChip(posList[loop], absolute);
        }
    }

    /// <summary>
    /// Deletes one chip or weakens it. Empty cells and chips already marked Removed are skipped. A
    /// non-absolute hit on a letter first takes off one lock degree, then one freeze degree, and
    /// the chip stays in place. A letter with LockedDegree 1 and FreezeDegree 2 therefore needs
    /// four hits: unlock, unfreeze, unfreeze, remove. An absolute hit clears both degrees and
    /// removes the chip at once.
    /// </summary>
    private IEnumerator DeleteChip(Pos2 pos, bool absolute = false)
    {
        ChipObject chipObject = grid.GetChipObject(pos);
        if (chipObject == null || chipObject.ChipStatus == E_ChipStatus.Removed)
        {
            yield break;
        }

        switch (chipObject.ChipType)
        {
            case E_ChipType.Letter:
                LetterChipObject letterChipObject = chipObject as LetterChipObject;
                if (absolute)
                {
                    letterChipObject.LockedDegree = 0;
                    letterChipObject.FreezeDegree = 0;
                }
                else
                {
                    if (letterChipObject.LockedDegree > 0)
                    {
                        letterChipObject.LockedDegree -= 1;
                        letterChipObject.PlayLockedDelete();

                        yield return new WaitForSeconds(0.15f);
                        yield break;
                    }
                    else if (letterChipObject.FreezeDegree > 0)
                    {
                        letterChipObject.FreezeDegree -= 1;
                        letterChipObject.PlayFreezeDelete();

                        yield return new WaitForSeconds(0.15f);
                        yield break;
                    }
                }
                break;

            case E_ChipType.Bonus:
                // A bonus starts its own activation before its cell is emptied below; it is not
                // waited for here.
                StartCoroutine(ActivationBonus(pos));
                break;

            case E_ChipType.Parasite:
                isParasiteRemoved = true;
                break;
        }

        chipObject.PlayDelete();
        // Under the Regular rule each emptied cell lets its column spawn one replacement in
        // CalculateChipsPosition.
        if (level.rule.LevelAddChipsType == E_LevelAddChipsType.Regular)
        {
            grid.AddBufferContains(pos.x);
        }
        grid.SetChipObject(null, pos);
        posRemovedList.Add(pos);

        yield return new WaitForSeconds(0.15f);
    }

    /// <summary>
    /// Repeats while any anchor sits in row 0. Each one is deleted, sends a key flying to column
    /// 3's respawn point and counts toward the AnchorDown task. Chips are dropped after each round,
    /// which may bring another anchor down to row 0.
    /// </summary>
    private IEnumerator ActionAnchor()
    {
        bool isAnchor = true;
        while (isAnchor)
        {
            isAnchor = false;
            for (int loop = 0; loop < Grid.COL_COUNT; loop++)
            {
                ChipObject chipObject = grid.GetChipObject(loop, 0);
                if (chipObject != null && chipObject.ChipType == E_ChipType.Anchor)
                {
                    isAnchor = true;
                    Pos2 pos = new Pos2(loop, 0);
                    yield return DeleteChip(pos);

                    Key key = TrashMan.spawn(keyPrefab).GetComponent<Key>();
                    key.Init(grid.GetCellPosition(pos), grid.transform.position + grid.GetRespawnPosition(3), 1.0f);
                    yield return new WaitForSeconds(1f);
                    AudioManager.Instance.PlaySound(Config.SOUND_KEY);

                    AnchorDownTask anchorDownTask = level.task as AnchorDownTask;
                    anchorDownTask.anchorCollected += 1;

                    interfaceController.SetLevelTaskValue(level.task.GetDescription());
                }
            }

            if (isAnchor)
            {
                yield return FallChips();
            }
        }
    }

    /// <summary>
    /// Finds the first parasite, scanning columns then rows, that has a Normal side neighbour able
    /// to be taken over. After a one-second create effect, that neighbour's chip is destroyed and
    /// replaced by a new parasite, and a ParasitesRemove task counts it. If no parasite is left on
    /// the visible rows the flag is cleared; if parasites remain but none can spread, nothing
    /// happens.
    /// </summary>
    private IEnumerator ActionParaside()
    {
        ChipObject parentChipObject = null;
        ChipObject childChipObject = null;
        Pos2 parentPos = new Pos2(-1, -1);
        Pos2 childPos = new Pos2(-1, -1);

        // Both loops also stop as soon as a neighbour is found, so at most one parasite spreads
        // per call.
        for (int col = 0; col < Grid.COL_COUNT && childPos.x < 0; col++)
        {
            for (int row = 0; row < Grid.ROW_COUNT && childPos.x < 0; row++)
            {
                parentChipObject = grid.GetChipObject(col, row);
                if (parentChipObject != null && parentChipObject.ChipType == E_ChipType.Parasite)
                {
                    parentPos = new Pos2(col, row);

                    List<Pos2> posSideList = grid.GetPosSide(parentPos);
                    for (int loop = 0; loop < posSideList.Count; loop++)
                    {
                        childChipObject = grid.GetChipObject(posSideList[loop]);
                        if (childChipObject != null && childChipObject.ChipStatus == E_ChipStatus.Normal && childChipObject.CanParasited())
                        {
                            childPos = posSideList[loop];
                            break;
                        }
                    }
                }
            }
        }

        if (parentPos.x < 0)
        {
            isParasiteContains = false;
            yield break;
        }

        if (childPos.x < 0)
        {
            yield break;
        }

        ParasiteChipObject chipObjectNew = TrashMan.spawn(chipPrefabs[(int)E_ChipType.Parasite]).GetComponent<ParasiteChipObject>();
        chipObjectNew.Initialize();
        chipObjectNew.transform.parent = chipContainer.transform;
        Vector3 chipPosition = grid.GetCellLocalPosition(childPos);
        // A z of -10 draws the new parasite in front of the chip it is about to replace during the
        // create effect.
        chipPosition.z = -10;
        chipObjectNew.transform.localPosition = chipPosition;
        chipObjectNew.PlayCreate();

        yield return new WaitForSeconds(1f);

        grid.DestroyChipObject(childPos);
        grid.SetChipObject(chipObjectNew, childPos);

        if (level.task.TaskType == E_LevelTaskType.ParasitesRemove)
        {
            ParasitesRemoveTask parasitesRemoveTask = level.task as ParasitesRemoveTask;
            parasitesRemoveTask.parasiteCount += 1;
            interfaceController.SetLevelTaskValue(level.task.GetDescription());
        }
    }

    /// <summary>
    /// Yields until a frame in which any key or mouse button is pressed.
    /// </summary>
    private IEnumerator WaitForAnyKeyDown()
    {
        while (!Input.anyKeyDown)
        {
            yield return null;
        }
    }
}
