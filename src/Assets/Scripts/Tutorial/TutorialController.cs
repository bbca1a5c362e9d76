/*
 * Runs the scripted tutorial sequences that open certain levels, and reports which boosts are
 * still locked at a given level. A caller checks a level with IsLevelTutorial and GetClosedBoosts,
 * then calls Restart, which pauses the game controller, hides the pointer and click overlay, and
 * starts the Tutorial coroutine for that level. The coroutine moves through a fixed cycle of
 * steps. It shows a ManWindow message and waits until it is hidden, then shows the pointer and
 * sometimes a UiTutorialButton rect. It then hands play back with Resume until a word is
 * collected, a key is pressed or the overlay is clicked. The pointer, overlay and message window
 * are shared by every level script, so steps hide the pointer and overlay once their wait ends.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// The coroutines started here run on this component, so StopAllCoroutines in Restart reaches the
/// running script and any wait it is nested in.
/// </summary>
public class TutorialController : MonoBehaviour
{
    /// <summary>
    /// Inspector references. The scripts steer play through gameController (Pause, Resume,
    /// FillGrid, WaitForCollectWord, InputPosBoost) and open boosts through gameInterface.
    /// </summary>
    [SerializeField] GameController gameController;
    [SerializeField] GameInterface gameInterface;
    /// <summary>
    /// Shared hint pointer. Scripts show it with ShowPoint, ShowClick or ShowMove and hide it
    /// again. Some scripts also rotate its transform for a single step.
    /// </summary>
    [SerializeField] Pointer       pointer;
    /// <summary>
    /// Click overlay placed over a rect by Show. Scripts yield on WaitForClick so that only a press
    /// inside the given area moves the tutorial on.
    /// </summary>
    [SerializeField] UiTutorialButton uiTutorialButton;

    /// <summary>
    /// Message window used by every script. It is not serialized; Start looks it up once.
    /// </summary>
    ManWindow manWindow;

    void Start()
    {
        // Resolved here rather than per message, so any script that runs later reuses the same
        // window instance.
        manWindow = WindowManager.Instance.GetWindow<ManWindow>();
        // Both hints start hidden so nothing appears until a script asks for it.
        pointer.Hide();
        uiTutorialButton.Hide();
    }

    /// <summary>
    /// Returns true for exactly the 16 level numbers that have a case in Tutorial. A level added to
    /// the coroutine's switch must be added here too, or callers will not treat it as a tutorial
    /// level.
    /// </summary>
    public bool IsLevelTutorial(int levelIndex)
    {
        // The stacked case labels fall through to the single return true. The blank line between
        // the two groups does not split them.
        switch (levelIndex)
        {
            case 18:
            case 21:
            case 22:
            case 23:
            case 25:
            case 26:
            case 28:
            case 32:

            case 1:
            case 2:
            case 4:
            case 5:
            case 6:
            case 9:
            case 13:
            case 57:
                return true;
        }

        return false;
    }

    /// <summary>
    /// Maps a level number to the boosts still locked at that level. A fresh array is built on each
    /// call. The checks run from the highest threshold down, so the first threshold the level
    /// reaches decides the result. For example, level 21 fails the checks for 26 and 22 and passes
    /// the one for 21, so it returns Break and Remove. Each boost leaves the list at the level
    /// whose script opens that boost: Swap at 5, Find at 21, Remove at 22 and Break at 26.
    /// </summary>
    public E_BoostType[] GetClosedBoosts(int levelIndex)
    {
        // From level 26 on, nothing is locked.
        if (levelIndex >= 26)
        {
            return new E_BoostType[]
            {
            };
        }
        if (levelIndex >= 22)
        {
            return new E_BoostType[]
            {
                E_BoostType.Break,
            };
        }
        if (levelIndex >= 21)
        {
            return new E_BoostType[]
            {
                E_BoostType.Break,
                E_BoostType.Remove,
            };
        }
        // Levels 5 to 20 fall here: Swap is no longer in the list.
        if (levelIndex >= 5)
        {
            return new E_BoostType[]
            {
                E_BoostType.Break,
                E_BoostType.Remove,
                E_BoostType.Find,
            };
        }
        // Levels 1 to 4 lock all four boosts.
        if (levelIndex >= 1)
        {
            return new E_BoostType[]
            {
                E_BoostType.Swap,
                E_BoostType.Break,
                E_BoostType.Remove,
                E_BoostType.Find,
            };
        }

        // Level numbers of 0 or below pass no threshold and get an empty list, the same result as
        // levels 26 and up.
        return new E_BoostType[]
        {
        };
    }

    /// <summary>
    /// Starts or restarts the script for a level. The game is paused first, so the board stays
    /// frozen during the 1.5 s opening delay and the first message.
    /// </summary>
    public void Restart(int levelIndex)
    {
        gameController.Pause();
        // Hiding here clears hints left by a script that was interrupted partway.
        pointer.Hide();
        uiTutorialButton.Hide();

        // Stops any previous sequence before the new one starts, so two scripts never drive the
        // same pointer and window at once.
        StopAllCoroutines();
        StartCoroutine(Tutorial(levelIndex));
    }

    public void Skip()
    {
    }

    /// <summary>
    /// Level scripts. Every case that shows a message yields on WaitForHidden before its next step,
    /// so messages are never stacked. After a hidden message, a case either calls Resume, so the
    /// player can act, or points at something. A step that waits for a collected word runs between
    /// Resume and Pause. The closing Resume or word collection in each case leaves the game running
    /// when the coroutine ends.
    /// </summary>
    IEnumerator Tutorial(int levelIndex)
    {
        // Waits 1.5 s of scaled time before the first message.
        yield return new WaitForSeconds(1.5f);

        // A level number with no case exits the switch and the coroutine ends after the delay.
        switch (levelIndex)
        {
            case 1:
            {
                // The first message of level 1. The game is still paused from Restart, so the
                // board is not playable until the player dismisses the window.
                manWindow.Show("Проведи пальцем по экрану, от буквы “С” к букве “Т”, чтобы получилось слово “СТАРТ”", 
                        ManWindow.E_Emotion.Lessen, "Voice/Level_1/1", 3);
                yield return manWindow.WaitForHidden();

                // Play is resumed only after the window is gone, so the player cannot build words
                // while reading.
                gameController.Resume();

                // The pointer traces a path through these points to hint at the swipe. The
                // coordinates are in the pointer's local space.
                pointer.ShowMove(new Vector3[]
                {
                    new Vector3(-138, -22, 0),
                         new Vector3(128, -22, 0),
                    });
                // The script waits here until the controller reports this word as collected. The
                // pointer is only hidden afterwards, so the hint stays up while the player tries.
                yield return gameController.WaitForCollectWord("старт");
                pointer.Hide();

                // Pausing before the delay and the board swap keeps the player from acting while
                // the grid is rebuilt.
                gameController.Pause();
                yield return new WaitForSeconds(2);

                // Replaces the whole board with a hand-built layout. C# requires fixed array sizes
                // to be constants that match the initializer, so COL_COUNT and ROW_COUNT are both
                // 7 here. The first dimension is the column count, so each inner brace group lists
                // one column's seven cells from first row to last. FixedChipBase fills every cell
                // that does not hold a letter.
                gameController.FillGrid(new ChipBase[Grid.COL_COUNT, Grid.ROW_COUNT] 
                    {
                        { new FixedChipBase(), new FixedChipBase(), new FixedChipBase(), new FixedChipBase(), new FixedChipBase(), new FixedChipBase(), new FixedChipBase() },
                        { new FixedChipBase(), new FixedChipBase(), new FixedChipBase(), new LetterChipBase() { letterId = 17 }, new FixedChipBase(), new FixedChipBase(), new FixedChipBase() },
                        { new FixedChipBase(), new FixedChipBase(), new FixedChipBase(), new LetterChipBase() { letterId = 18 }, new FixedChipBase(), new FixedChipBase(), new FixedChipBase() },
                        { new FixedChipBase(), new FixedChipBase(), new FixedChipBase(), new LetterChipBase() { letterId = 0 }, new FixedChipBase(), new FixedChipBase(), new FixedChipBase() },
                        { new FixedChipBase(), new FixedChipBase(), new FixedChipBase(), new LetterChipBase() { letterId = 16 }, new FixedChipBase(), new FixedChipBase(), new FixedChipBase() },
                        { new FixedChipBase(), new FixedChipBase(), new LetterChipBase() { letterId = 18 }, new FixedChipBase(), new FixedChipBase(), new FixedChipBase(), new FixedChipBase() },
                        { new FixedChipBase(), new FixedChipBase(), new FixedChipBase(), new FixedChipBase(), new FixedChipBase(), new FixedChipBase(), new FixedChipBase() },
                });

                manWindow.Show("Буквы можно собирать по диагонали. Собери-ка “Старт” еще раз", 
                        ManWindow.E_Emotion.Lessen, "Voice/Level_1/2", 3);
                yield return manWindow.WaitForHidden();

                gameController.Resume();

                // Three points instead of two, so the hinted path bends through the off-line
                // letter placed in the previous layout.
                pointer.ShowMove(new Vector3[]
                {
                    new Vector3(-138, -22, 0),
                         new Vector3(60, -22, 0),
                         new Vector3(128, -92, 0),
                    });
                yield return gameController.WaitForCollectWord("старт");
                pointer.Hide();

                gameController.Pause();
                yield return new WaitForSeconds(2);

                // The third layout holds only three letter chips, stacked in one column, for the
                // three-letter word the next step asks for.
                gameController.FillGrid(new ChipBase[Grid.COL_COUNT, Grid.ROW_COUNT] 
                    {
                        { new FixedChipBase(), new FixedChipBase(), new FixedChipBase(), new FixedChipBase(), new FixedChipBase(), new FixedChipBase(), new FixedChipBase() },
                        { new FixedChipBase(), new FixedChipBase(), new FixedChipBase(), new FixedChipBase(), new FixedChipBase(), new FixedChipBase(), new FixedChipBase() },
                        { new FixedChipBase(), new FixedChipBase(), new FixedChipBase(), new LetterChipBase() { letterId = 4 }, new FixedChipBase(), new FixedChipBase(), new FixedChipBase() },
                        { new FixedChipBase(), new FixedChipBase(), new FixedChipBase(), new LetterChipBase() { letterId = 14 }, new FixedChipBase(), new FixedChipBase(), new FixedChipBase() },
                        { new FixedChipBase(), new FixedChipBase(), new FixedChipBase(), new LetterChipBase() { letterId = 12 }, new FixedChipBase(), new FixedChipBase(), new FixedChipBase() },
                        { new FixedChipBase(), new FixedChipBase(), new FixedChipBase(), new FixedChipBase(), new FixedChipBase(), new FixedChipBase(), new FixedChipBase() },
                        { new FixedChipBase(), new FixedChipBase(), new FixedChipBase(), new FixedChipBase(), new FixedChipBase(), new FixedChipBase(), new FixedChipBase() },
                });

                manWindow.Show("Составляй слова в любом направлении, но помни: ТРИ буквы – это минимум", 
                        ManWindow.E_Emotion.Lessen, "Voice/Level_1/3", 3);
                yield return manWindow.WaitForHidden();

                gameController.Resume();

                pointer.ShowMove(new Vector3[]
                {
                    new Vector3(-74, -22, 0), 
                         new Vector3(60, -22, 0),
                    });
                yield return gameController.WaitForCollectWord("дом");
                pointer.Hide();

                gameController.Pause();
                yield return new WaitForSeconds(1.0f);

                manWindow.Show("Видишь, как все просто! Это задание уровня. Здесь тебе нужно убрать с поля несколько фишек", 
                        ManWindow.E_Emotion.Lessen, "Voice/Level_1/4", 3);
                yield return manWindow.WaitForHidden();

                {
                    // This same point (0, 312) is used in levels 1, 2, 4 and 9 right after the
                    // message about the level's task. The pointer stays there until any key or
                    // mouse button goes down.
                    pointer.ShowPoint(new Vector3(0, 312, 0));
                    yield return WaitForAnyKeyDown();
                    pointer.Hide();
                }

                // The final level-1 layout. The letter chips form a cross around a centre cell,
                // which the five-point path below walks through.
                gameController.FillGrid(new ChipBase[Grid.COL_COUNT, Grid.ROW_COUNT] 
                    {
                        { new FixedChipBase(), new FixedChipBase(), new FixedChipBase(), new FixedChipBase(), new FixedChipBase(), new FixedChipBase(), new FixedChipBase() },
                        { new FixedChipBase(), new FixedChipBase(), new FixedChipBase(), new FixedChipBase(), new FixedChipBase(), new FixedChipBase(), new FixedChipBase() },
                        { new FixedChipBase(), new FixedChipBase(), new FixedChipBase(), new LetterChipBase() { letterId = 17 }, new FixedChipBase(), new FixedChipBase(), new FixedChipBase() },
                        { new FixedChipBase(), new FixedChipBase(), new LetterChipBase() { letterId = 18 }, new LetterChipBase() { letterId = 18 }, new LetterChipBase() { letterId = 0 }, new FixedChipBase(), new FixedChipBase() },
                        { new FixedChipBase(), new FixedChipBase(), new FixedChipBase(), new LetterChipBase() { letterId = 16 }, new FixedChipBase(), new FixedChipBase(), new FixedChipBase() },
                        { new FixedChipBase(), new FixedChipBase(), new FixedChipBase(), new FixedChipBase(), new FixedChipBase(), new FixedChipBase(), new FixedChipBase() },
                        { new FixedChipBase(), new FixedChipBase(), new FixedChipBase(), new FixedChipBase(), new FixedChipBase(), new FixedChipBase(), new FixedChipBase() },
                });

                pointer.Hide();
                manWindow.Show("Собери слово “СТАРТ” еще раз и закончи обучение", 
                        ManWindow.E_Emotion.Lessen, "Voice/Level_1/6", 3);
                yield return manWindow.WaitForHidden();

                gameController.Resume();

                // After this word is collected the case ends with the game still resumed, which
                // completes the level-1 script.
                pointer.ShowMove(new Vector3[]
                {
                    new Vector3(-74, -22, 0),
                         new Vector3(-6, -22, 0), 
                         new Vector3(-6, 46, 0), 
                         new Vector3(60, -22, 0), 
                         new Vector3(-6, -92, 0), 
                    });
                yield return gameController.WaitForCollectWord("старт");
                pointer.Hide();

                break;
            }
            case 2:
            {
                manWindow.Show("В этом уровне тебе нужно убрать 9 фишек с поля", 
                        ManWindow.E_Emotion.Lessen, "Voice/Level_2/1", 3);
                yield return manWindow.WaitForHidden();

                // Level 2 points at the task, then gives a second message and resumes play, with
                // no word hint.
                pointer.ShowPoint(new Vector3(0, 312, 0));
                yield return WaitForAnyKeyDown();
                pointer.Hide();

                manWindow.Show("Найди три зашифрованных слова", ManWindow.E_Emotion.Lessen, "Voice/Level_2/2", 3);
                yield return manWindow.WaitForHidden();

                gameController.Resume();

                break;
            }
            case 4:
            {
                manWindow.Show("Задания будут разными, в этом нужно найти слово “Лампа”",
                        ManWindow.E_Emotion.Lessen, "Voice/Level_4/1", 3);
                yield return manWindow.WaitForHidden();

                pointer.ShowPoint(new Vector3(0, 312, 0));
                yield return WaitForAnyKeyDown();
                pointer.Hide();

                manWindow.Show("Для этого собери слово “ПАРА”", ManWindow.E_Emotion.Lessen, "Voice/Level_4/2", 3);
                yield return manWindow.WaitForHidden();

                gameController.Resume();

                // Hint path for the word the message names, collected before the level-4 script
                // ends.
                pointer.ShowMove(new Vector3[]
                {
                    new Vector3(-74, 46, 0), 
                         new Vector3(-74, -22, 0),
                         new Vector3(60, -22, 0),
                    });
                yield return gameController.WaitForCollectWord("пара");
                pointer.Hide();

                break;
            }

            case 5:
            {
                manWindow.Show("В игре также присутствуют бустеры, это бустер “Заменить” нажми на него, чтобы узнать как он работает",
                        ManWindow.E_Emotion.Lessen, "Voice/Level_5/1", 3);
                yield return manWindow.WaitForHidden();

                // In levels 5, 21, 22 and 26 the pointer is turned 180 degrees about z while it
                // marks a boost button. The overlay rect shares the pointer's x and lies 100 units
                // lower.
                pointer.ShowPoint(new Vector3(-194, -320, 0));
                pointer.transform.eulerAngles = new Vector3(0, 0, 180);
                // Only a click inside this rect ends the next wait. Its size of 112 by 116 is the
                // same for all four boost buttons.
                uiTutorialButton.Show(new Rect(-194, -420, 112, 116));

                yield return uiTutorialButton.WaitForClick();
                // The rotation is set back to zero at once, because later steps reuse the pointer
                // and expect its normal orientation.
                pointer.transform.eulerAngles = Vector3.zero;
                pointer.Hide();
                uiTutorialButton.Hide();

                // One use of the boost is added to the player's stock before the boost button
                // handler is called, so the tutorial does not need the player to own this boost.
                Player.BoostSwap += 1;
                gameInterface.OnClickBoostButton(0);

                manWindow.Show("С его помощью ты можешь поменять фишки местами, выбери букву “о”",
                        ManWindow.E_Emotion.Lessen, "Voice/Level_5/2", 3);
                yield return manWindow.WaitForHidden();

                pointer.ShowClick(new Vector3(-70, -30, 0));
                // The overlay rect sits near the clicked point and is 70 by 70, the size used for
                // single-cell targets.
                uiTutorialButton.Show(new Rect(-66, -24, 70, 70));

                yield return uiTutorialButton.WaitForClick();

                pointer.Hide();
                uiTutorialButton.Hide();

                // The target cell is passed to the boost with a fixed Pos2. The outcome is
                // therefore the same wherever inside the rect the player tapped.
                gameController.InputPosBoost(new Pos2(2, 3));
                // A one-second real wait, during which the game stays paused, before the next
                // message.
                yield return new WaitForSeconds(1);

                manWindow.Show("Отлично, теперь поменяй их местами с буквой “а”", 
                        ManWindow.E_Emotion.Lessen, "Voice/Level_5/3", 3);
                yield return manWindow.WaitForHidden();

                pointer.ShowClick(new Vector3(60, -94, 0));
                uiTutorialButton.Show(new Rect(66, -90, 70, 70));

                yield return uiTutorialButton.WaitForClick();

                pointer.Hide();
                uiTutorialButton.Hide();

                // Second cell for the same boost: together with the first call, it names the two
                // cells the message asks to swap.
                gameController.InputPosBoost(new Pos2(4, 2));
                yield return new WaitForSeconds(1);

                manWindow.Show("Здорово! Теперь ты можешь собрать слово “комната” и пройти уровень",
                        ManWindow.E_Emotion.Lessen, "Voice/Level_5/4", 3);
                yield return manWindow.WaitForHidden();

                gameController.Resume();

                // Seven points, one per letter of the seven-letter word that is awaited next.
                pointer.ShowMove(new Vector3[]
                {
                    new Vector3(-138, -27, 0), 
                         new Vector3(-71, -89, 0), 
                         new Vector3(-8, -88, 0), 
                         new Vector3(62, -26, 0),
                         new Vector3(62, 40, 0),
                         new Vector3(-4, -26, 0),
                         new Vector3(-71, -27, 0),
                    });
                yield return gameController.WaitForCollectWord("комната");
                pointer.Hide();

                break;
            }

            case 6:
            {
                manWindow.Show("В некоторых уровнях фишки досыпаются. В таких уровнях, если собрать слово из 5 букв и больше, появится бонус. Собери слово “ПОЛКА” и получи бонус “Бомба”", 
                        ManWindow.E_Emotion.Lessen, "Voice/Level_6/1", 3);
                yield return manWindow.WaitForHidden();

                gameController.Resume();

                // The level-6 hint path for the word that earns the bonus. Play is then paused for
                // the follow-up message.
                pointer.ShowMove(new Vector3[]
                {
                    new Vector3(-137, 106, 0), 
                         new Vector3(-60, 106, 0),
                         new Vector3(-60, -22, 0),
                         new Vector3(-6, -22, 0),
                    });
                yield return gameController.WaitForCollectWord("полка");
                pointer.Hide();

                gameController.Pause();
                yield return new WaitForSeconds(2);

                manWindow.Show("При использовании бонусов ход не тратится", ManWindow.E_Emotion.Lessen, "Voice/Level_6/2", 3);
                yield return manWindow.WaitForHidden();

                gameController.Resume();

                break;
            }

            case 9:
            {
                manWindow.Show("Задание этого уровня – собрать 4 слова из трех и более букв",
                        ManWindow.E_Emotion.Lessen, "Voice/Level_9/1", 3);
                yield return manWindow.WaitForHidden();

                pointer.ShowPoint(new Vector3(0, 312, 0));
                yield return WaitForAnyKeyDown();
                pointer.Hide();

                gameController.Resume();

                break;
            }

            case 13:
            {
                manWindow.Show("Кстати, ящики убираются только бонусами или бустерами", 
                        ManWindow.E_Emotion.Lessen, "Voice/Level_13/1", 3);
                yield return manWindow.WaitForHidden();

                // Level 13 points at a single board position rather than the task area.
                pointer.ShowPoint(new Vector3(67, 29, 0));
                yield return WaitForAnyKeyDown();
                pointer.Hide();

                manWindow.Show("Иногда они могут мешать прохождению, ограничивая поле", 
                        ManWindow.E_Emotion.Lessen, "Voice/Level_13/2", 3);
                yield return manWindow.WaitForHidden();

                gameController.Resume();

                break;
            }

            case 18:
            {
                manWindow.Show("В этом уровне тебе нужно спустить ключ вниз игрового поля",
                        ManWindow.E_Emotion.Lessen, "Voice/Level_18/1", 3);
                yield return manWindow.WaitForHidden();

                pointer.ShowPoint(new Vector3(-6, 173, 0));
                yield return WaitForAnyKeyDown();
                pointer.Hide();

                manWindow.Show("Убирай фишки таким образом, чтобы ключ упал вниз",
                        ManWindow.E_Emotion.Lessen, "Voice/Level_18/2", 3);
                yield return manWindow.WaitForHidden();

                gameController.Resume();

                break;
            }
            case 21:
            {
                manWindow.Show("Это бустер “Найти”, он ищет длинное слово на игровом поле", 
                        ManWindow.E_Emotion.Lessen, "Voice/Level_21/1", 3);
                yield return manWindow.WaitForHidden();

                // The level-21 button is at x 209, the rightmost of the four boost buttons used in
                // these scripts.
                pointer.ShowPoint(new Vector3(209, -320, 0));
                pointer.transform.eulerAngles = new Vector3(0, 0, 180);
                uiTutorialButton.Show(new Rect(209, -420, 112, 116));

                yield return uiTutorialButton.WaitForClick();
                pointer.transform.eulerAngles = Vector3.zero;
                pointer.Hide();
                uiTutorialButton.Hide();

                Player.BoostFind += 1;
                // Index 3 is passed here. Levels 5, 26, 22 and 21 pass 0, 1, 2 and 3 after raising
                // their boost counters.
                gameInterface.OnClickBoostButton(3);

                manWindow.Show("Нажми на поле, чтобы найти длинное слово", 
                        ManWindow.E_Emotion.Lessen, "Voice/Level_21/2", 3);
                yield return manWindow.WaitForHidden();

                pointer.ShowClick(new Vector3(1, -30, 0));
                // The 460 by 460 rect covers the whole board, so any tap on the field counts.
                uiTutorialButton.Show(new Rect(0, -24, 460, 460));

                yield return uiTutorialButton.WaitForClick();

                pointer.Hide();
                uiTutorialButton.Hide();

                // A fixed cell (0, 0) is passed whatever the player tapped. Level 26 does the
                // same.
                gameController.InputPosBoost(new Pos2(0, 0));
                yield return new WaitForSeconds(1);

                manWindow.Show("Отлично! Теперь ты можешь его собрать", 
                        ManWindow.E_Emotion.Lessen, "Voice/Level_21/3", 3);
                yield return manWindow.WaitForHidden();

                gameController.Resume();

                break;
            }

            case 22:
            {
                manWindow.Show("Это бустер “Убрать”, он убирает любую фишку с поля", 
                        ManWindow.E_Emotion.Lessen, "Voice/Level_22/1", 3);
                yield return manWindow.WaitForHidden();

                pointer.ShowPoint(new Vector3(72, -320, 0));
                pointer.transform.eulerAngles = new Vector3(0, 0, 180);
                uiTutorialButton.Show(new Rect(72, -420, 112, 116));

                yield return uiTutorialButton.WaitForClick();
                pointer.transform.eulerAngles = Vector3.zero;
                pointer.Hide();
                uiTutorialButton.Hide();

                Player.BoostRemove += 1;
                gameInterface.OnClickBoostButton(2);

                manWindow.Show("Нажми на ящик,\nчтобы убрать его с поля", 
                        ManWindow.E_Emotion.Lessen, "Voice/Level_22/2", 3);
                yield return manWindow.WaitForHidden();
                pointer.ShowClick(new Vector3(1, 108, 0));
                // Single-cell rect over the box the message names. The cell given to the boost
                // below is the fixed Pos2(3, 5).
                uiTutorialButton.Show(new Rect(0, 107, 70, 70));

                yield return uiTutorialButton.WaitForClick();

                pointer.Hide();
                uiTutorialButton.Hide();

                gameController.InputPosBoost(new Pos2(3, 5));
                // A two-second wait, longer than the one second used after the swap steps in level
                // 5.
                yield return new WaitForSeconds(2);

                manWindow.Show("Здорово! Теперь спустить ключ будет намного проще", 
                        ManWindow.E_Emotion.Lessen, "Voice/Level_22/3", 3);
                yield return manWindow.WaitForHidden();

                gameController.Resume();

                break;
            }

            case 23:
            {
                manWindow.Show("Чтобы убрать блокировку, собери слово рядом с этой фишкой",
                        ManWindow.E_Emotion.Lessen, "Voice/Level_23/1", 3);
                yield return manWindow.WaitForHidden();

                gameController.Resume();

                // Two-point hint across one row, ending with the word wait and a pause as in level
                // 1.
                pointer.ShowMove(new Vector3[]
                {
                    new Vector3(-137, -151, 0), 
                         new Vector3(125, -151, 0),
                    });
                yield return gameController.WaitForCollectWord("сброс");
                pointer.Hide();

                gameController.Pause();
                yield return new WaitForSeconds(2);

                manWindow.Show("Если на замке не одна цепь, собирай слова рядом с этой фишкой несколько раз",
                        ManWindow.E_Emotion.Lessen, "Voice/Level_23/2", 3);

                gameController.Resume();
                yield return gameController.WaitForCollectWord("");
                gameController.Pause();

                yield return new WaitForSeconds(2);
                manWindow.Show("Бонусы и бустеры также снимают блокировку", 
                        ManWindow.E_Emotion.Lessen, "Voice/Level_23/3", 3);
                yield return manWindow.WaitForHidden();

                gameController.Resume();

                break;
            }

            case 25:
            {
                manWindow.Show("Чтобы убрать заморозку с фишек, просто собери слово с этими фишками", 
                        ManWindow.E_Emotion.Lessen, "Voice/Level_25/1", 3);
                yield return manWindow.WaitForHidden();

                gameController.Resume();

                // Same pattern as level 23: a hint path, the word wait, then a paused two-second
                // delay before the next message.
                pointer.ShowMove(new Vector3[]
                {
                    new Vector3(-138, -22, 0), 
                         new Vector3(125, -22, 0),
                    });
                yield return gameController.WaitForCollectWord("выход");
                pointer.Hide();

                gameController.Pause();
                yield return new WaitForSeconds(2);

                manWindow.Show("Заморозка бывает нескольких степеней, самая сильная - четвертая.\nКстати, слово “Крыша” поможет тебе пройти этот уровень", 
                        ManWindow.E_Emotion.Lessen, "Voice/Level_25/2", 3);
                yield return manWindow.WaitForHidden();

                gameController.Resume();

                break;
            }

            case 26:
            {
                manWindow.Show("Это бустер “Разбить”, он убирает одну степень цепей и льда", 
                        ManWindow.E_Emotion.Lessen, "Voice/Level_26/1", 3);
                yield return manWindow.WaitForHidden();

                pointer.ShowPoint(new Vector3(-61, -320, 0));
                pointer.transform.eulerAngles = new Vector3(0, 0, 180);
                uiTutorialButton.Show(new Rect(-64, -420, 112, 116));

                yield return uiTutorialButton.WaitForClick();
                pointer.transform.eulerAngles = Vector3.zero;
                pointer.Hide();
                uiTutorialButton.Hide();

                Player.BoostBreak += 1;
                gameInterface.OnClickBoostButton(1);

                manWindow.Show("Нажми на поле, чтобы его активировать", 
                        ManWindow.E_Emotion.Lessen, "Voice/Level_26/2", 3);
                yield return manWindow.WaitForHidden();

                pointer.ShowClick(new Vector3(1, -30, 0));
                uiTutorialButton.Show(new Rect(0, -24, 460, 460));

                yield return uiTutorialButton.WaitForClick();

                pointer.Hide();
                uiTutorialButton.Hide();

                gameController.InputPosBoost(new Pos2(0, 0));
                // The longest wait in the scripts, 8 s of scaled time, before the closing message.
                // The game stays paused throughout.
                yield return new WaitForSeconds(8);

                manWindow.Show("Здорово! Теперь пройти уровень будет намного проще", 
                        ManWindow.E_Emotion.Lessen, "Voice/Level_26/3", 3);
                yield return manWindow.WaitForHidden();

                gameController.Resume();

                break;
            }

            case 28:
            {
                manWindow.Show("В этом задании каждый ход будет падать новая строка букв",
                        ManWindow.E_Emotion.Lessen, "Voice/Level_28/1", 3);
                yield return manWindow.WaitForHidden();

                gameController.Resume();
                yield return gameController.WaitForCollectWord("");
                gameController.Pause();

                manWindow.Show("Если хоть одна фишка выйдет за верхнюю границу, ты проиграешь",
                        ManWindow.E_Emotion.Lessen, "Voice/Level_28/2", 3);
                yield return manWindow.WaitForHidden();

                gameController.Resume();

                break;
            }

            case 32:
            {
                manWindow.Show("Индексы на фишках показывают минимальную длину слова, которое можно составить с этой фишкой",
                        ManWindow.E_Emotion.Lessen, "Voice/Level_32/1", 3);
                yield return manWindow.WaitForHidden();

                // Pointer placed on a single board position while the player reads, released by
                // any key.
                pointer.ShowPoint(new Vector3(-152, 120, 0));
                yield return WaitForAnyKeyDown();
                pointer.Hide();

                gameController.Resume();

                break;
            }

            case 57:
            {
                manWindow.Show("Это Фишка-Паразит, ее можно убрать, составив рядом слово, а также бонусом или бустером",
                        ManWindow.E_Emotion.Lessen, "Voice/Level_57/1", 3);
                yield return manWindow.WaitForHidden();

                // Points at one board position. The next message then explains what happens each
                // move.
                pointer.ShowPoint(new Vector3(191, 175, 0));
                yield return WaitForAnyKeyDown();
                pointer.Hide();

                manWindow.Show("Каждый ход, если не убирать паразитов, один из них заражает случайную соседнюю фишку, кроме цепей, ящиков и заморозки",
                        ManWindow.E_Emotion.Lessen, "Voice/Level_57/2", 3);
                yield return manWindow.WaitForHidden();

                gameController.Resume();

                break;
            }
        }
    }

    /// <summary>
    /// Finishes on the first frame in which Input.anyKeyDown is true. Unity sets that flag for
    /// mouse buttons as well as keys. The wait does not check what was pressed or where.
    /// </summary>
    IEnumerator WaitForAnyKeyDown()
    {
        while (!Input.anyKeyDown)
        {
            // Yielding null checks again on the next frame, so the script holds without blocking
            // the main loop.
            yield return null;
        }
    }
}
