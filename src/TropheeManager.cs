/*
 * Tracks achievements, keeps each unlock and progress counter in PlayerPrefs, and draws them on a
 * grid of buttons. When the "Trophees" preference is "OK", Start runs SetupTropheesRoutine, which
 * counts entries, applies the "Classique" overrides, puts the character name into the texts and
 * checks each locked entry. It then sets up each button in turn. TryToUnlockRoutine(i) decides one
 * index from PlayerPrefs, Map or ScoreManager values, saves "Trophee"+i, refreshes the button and
 * queues an unlock window using MessageWindow's isWaitingForUnlockWindow flag. MAJtrophee raises
 * the counters that later checks read.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class TropheeManager : Singleton<TropheeManager>
{
    /// <summary>
    /// Set only in Start from the "Trophees" preference. Every routine and public method here
    /// checks it first and does nothing while it is false.
    /// </summary>
    bool tropheeMode = false;

    /// <summary>
    /// Inspector-edited entry. Its name and description may hold the token CACANAME, which setup
    /// replaces with the stored character name.
    /// </summary>
    [Serializable]
    public class Trophee
    {
    
        public string tropheeName;
    
        [TextArea(2, 10)]
        public string tropheeDescription;
    
        public Sprite tropheeSprite;
    
        /// <summary>
        /// Set true when "Trophee"+index is "OK" at setup or when an unlock check succeeds; nothing
        /// here sets it back to false.
        /// </summary>
        public bool alreadyUnlocked = false;
    
        /// <summary>
        /// Choose where unlock checks may run: mapUnlock only while a Map exists, levelUnlock only
        /// while a GameManager exists. An entry with neither flag is never unlocked by
        /// TryToUnlockRoutine.
        /// </summary>
        public bool mapUnlock = false;
        public bool levelUnlock = false;
        /// <summary>
        /// While locked, a mystery entry shows mystereSprite on its button, and its detail panel
        /// hides the real description and the progress.
        /// </summary>
        public bool tropheeMystere = false;
    
        /// <summary>
        /// A valeurMax of 0 means no visible progress counter. For counter entries, valeurNow is
        /// reloaded from its source at each check and unlocks once valeurNow &gt;= valeurMax. For
        /// example, trophy 5 in "Classique" has a target of 15, so a count of 14 stays locked and
        /// 15 unlocks.
        /// </summary>
        public int valeurMax = 0;
        public int valeurNow = 0;
    
    }

    /// <summary>
    /// Indexed by trophy number. Every loop starts at 1, so entry 0 is never counted or checked,
    /// and the unlock switch handles indices 1 to 16.
    /// </summary>
    public Trophee[] tropheeList;

    /// <summary>
    /// Parallel to tropheeList by index. SetupTropheeButtonRoutine reads tropheeButtonList[i] for
    /// each non-null tropheeList[i], so it needs at least as many slots.
    /// </summary>
    public TropheeButton[] tropheeButtonList;

    /// <summary>
    /// Reset and recounted on each setup pass.
    /// </summary>
    int totalTrophee = 0;

    /// <summary>
    /// Counted from saved unlocks at setup, then raised once for each new unlock.
    /// </summary>
    int totalTropheeUnlock = 0;

    /// <summary>
    /// Character name read once in Start; it replaces CACANAME in names and descriptions.
    /// </summary>
    string cacaName;


    void Start()
    {
        cacaName = PlayerPrefs.GetString("CharacterName");
        
        totalTrophee = 0;
        totalTropheeUnlock = 0;

        // Any other stored value leaves tropheeMode false, which turns off the whole manager for
        // this scene.
        if (PlayerPrefs.GetString("Trophees") == "OK")
        {
            tropheeMode = true;
        }

        StartCoroutine(StartRoutine());
    }

    /// <summary>
    /// Waits for the full setup pass, including any unlock windows it opens, before drawing
    /// buttons, so each button shows the final unlock state. Buttons are drawn only while a Map
    /// exists.
    /// </summary>
    IEnumerator StartRoutine()
    {
        if (tropheeMode)
        {
            // Buttons are set up one after another. Each waits a frame first, so a grid of n
            // entries is filled over at least n frames.
            yield return StartCoroutine(SetupTropheesRoutine());

            if (Map.Instance != null)
            {
                for (int i = 1; i < tropheeList.Length; i++)
                {
                    if (tropheeList[i] != null)
                    {                        
                        yield return StartCoroutine(SetupTropheeButtonRoutine(i));
					}
				}
			}
		}
	}
    
    /// <summary>
    /// Runs a new setup pass without waiting for it and without redrawing buttons.
    /// </summary>
    public void SetupTrophee()
    {
        if (tropheeMode)
        {
            StartCoroutine(SetupTropheesRoutine());
        }
    }

    /// <summary>
    /// Redraws one button without waiting, and only when a Map exists. Unlocks call this so the
    /// grid updates at once.
    /// </summary>
    public void SetupTropheeButton(int i)
    {
        if (tropheeMode)
        {
            if (Map.Instance != null)
            {
                StartCoroutine(SetupTropheeButtonRoutine(i));
            }
        }
    }
    
    /// <summary>
    /// Recounts totals from scratch. Where a Map exists, it also runs the unlock check for each
    /// locked entry, waiting for each one and its window before going on.
    /// </summary>
    IEnumerator SetupTropheesRoutine()
    {
        if (tropheeMode)
        {
            totalTrophee = 0;
            totalTropheeUnlock = 0;

            yield return new WaitForSeconds(.5f);

            for (int i = 1; i < tropheeList.Length; i++)
            {
                if (tropheeList[i] != null)
                {
                    totalTrophee ++;
                    
                    Trophee trophee = tropheeList[i];
                    
                    // In "Classique" mode, entries 5, 9, 10 and 14 get fixed targets and
                    // descriptions that replace the inspector values. Other modes keep the
                    // inspector values.
                    if (PlayerPrefs.GetString("Mode") == "Classique")
                    {
                        if (i == 5)
                        {
                            trophee.valeurMax = 15;
                            trophee.tropheeDescription = "Termine 15 parties\navec CACANAME.";
                        }
                        if (i == 9)
                        {
                            trophee.valeurMax = 50;
                            trophee.tropheeDescription = "Crée plus de 50 cacas \narc-en-ciel (sans utiliser le bonus de Marcel)";
                        }
                        if (i == 10)
                        {
                            trophee.valeurMax = 50;
                            trophee.tropheeDescription = "Fais tomber plus de 50 objets\n(coeur ou étoile).";
                        }
                        if (i == 14)
                        {
                            trophee.valeurMax = 15;
                            trophee.tropheeDescription = "Recommence plus de quinze parties.";
                        }
                    }
                    

                    // The texts are changed in place, so once the token is replaced it is gone for
                    // later passes, except for the Classique descriptions that are assigned again
                    // above.
                    trophee.tropheeName = trophee.tropheeName.Replace("CACANAME", cacaName);
                    trophee.tropheeDescription = trophee.tropheeDescription.Replace("CACANAME", cacaName);
                    
                    // Saved unlocks only set the flag and count. Locked entries are checked here
                    // only in a scene that has a Map.
                    if (PlayerPrefs.GetString("Trophee" + i) == "OK")
                    {
                        totalTropheeUnlock ++;

                        trophee.alreadyUnlocked = true;
                    }
                    else
                    {
                        if (Map.Instance != null)
                        {
                            yield return StartCoroutine(TryToUnlockRoutine(i));
						}
                    }
                }
            }
		}
    }
    
    /// <summary>
    /// Shown instead of the real sprite on buttons of locked mystery entries.
    /// </summary>
    public Sprite mystereSprite;

    /// <summary>
    /// Waits one frame, then styles button i from entry i. A locked entry gets a grey,
    /// semi-transparent tint (200,200,200,150) and an unlocked one full white. The sprite and tint
    /// are applied only when both the button image and the entry sprite exist.
    /// </summary>
    IEnumerator SetupTropheeButtonRoutine(int i)
    {
        if (tropheeMode)
        {
            yield return null;

            if (tropheeButtonList[i] != null)
            {
                TropheeButton b = tropheeButtonList[i];
                Trophee trophee = tropheeList[i];

                if (b.tropheeImage != null && trophee.tropheeSprite != null)
			    {
					if (trophee.alreadyUnlocked == false)
					{
						b.tropheeImage.color = new Color32(200, 200, 200, 150);
					}
					else
					{
						b.tropheeImage.color = new Color32(255, 255, 255, 255);
					}
			
					b.tropheeImage.sprite = trophee.tropheeSprite;
			
					if (trophee.tropheeMystere == true && trophee.alreadyUnlocked == false && mystereSprite != null)
					{
						b.tropheeImage.sprite = mystereSprite;
					}
				}

                if (b.imageOK != null)
                {
                    // The check mark and the back image are shown only for unlocked entries.
                    b.imageOK.SetActive(trophee.alreadyUnlocked);
                }
                
                if (b.tropheeBack != null)
                {
                    b.tropheeBack.SetActive(trophee.alreadyUnlocked);
                }

                // Button 1's detail panel is filled here as the default selection. Unlike
                // TropheeSelect, this path shows the progress whenever valeurMax is not 0 and does
                // not hide the text of mystery entries.
                if (i == 1)
                {
                    if (b.tropheeSelect != null)
                    {
                        b.tropheeSelect.SetActive(true);
                    }

                    if (b.tropheeSelectImage != null)
                    {
                        b.tropheeSelectImage.sprite = b.tropheeImage.sprite;
                    }
                    if (b.tropheeSelectName != null)
                    {
                        b.tropheeSelectName.text = trophee.tropheeName;
                    }
                    if (b.tropheeSelectDescripion != null)
                    {
                        b.tropheeSelectDescripion.text = trophee.tropheeDescription;
                    }
                    
                    if (trophee.valeurMax == 0)
                    {
                        if (b.tropheeSelectValeur != null)
                        {
                            b.tropheeSelectValeur.gameObject.SetActive(false);
                        }
					}
					else
					{
                        if (b.tropheeSelectValeur != null)
                        {
                            b.tropheeSelectValeur.gameObject.SetActive(true);
                            // Shown as "valeurNow / valeurMax". For example, 7 of 15 reads "7 /
                            // 15".
                            b.tropheeSelectValeur.text = trophee.valeurNow + " / " + trophee.valeurMax;
                        }
					}
                }
                else
                {
                    // Every other button's panel is hidden, so only button 1 starts selected.
                    if (b.tropheeSelect != null)
                    {
                        b.tropheeSelect.SetActive(false);
                    }
                }
                
                Button button = b.GetComponent<Button>();
                if (button != null)
                {
                    // Removing the listener before adding it keeps repeated setups of the same
                    // button from stacking listeners, which would fire TropheeSelect more than
                    // once per click.
                    button.onClick.RemoveListener(b.TropheeSelect);
                    button.onClick.AddListener(b.TropheeSelect);
                }
            }
		}
	}
    
    /// <summary>
    /// Hides every button's detail panel, then shows and fills only the one whose tropheeNumber
    /// equals i. i indexes tropheeList directly. A locked mystery entry shows "Trophée Mystère..."
    /// and no counter. The counter is also hidden when valeurMax is 0 or the entry is already
    /// unlocked.
    /// </summary>
    public void TropheeSelect(int i)
    {
        if (tropheeMode)
        {
            foreach (TropheeButton b in tropheeButtonList)
            {
                if (b != null)
                {
                    if (b.tropheeSelect != null)
                    {
                        b.tropheeSelect.SetActive(false);
                    }

                    if (b.tropheeNumber == i)
                    {
                        Trophee trophee = tropheeList[i];

                        if (b.tropheeSelect != null)
                        {
                            b.tropheeSelect.SetActive(true);
                        }

                        if (b.tropheeSelectImage != null)
                        {
                            b.tropheeSelectImage.sprite = b.tropheeImage.sprite;
                            Animation animation = b.tropheeSelectImage.GetComponent<Animation>();
                            if (animation != null)
                            {
                                // Plays the "Apparition" clip on the selected image and stops any
                                // other clip running on that object.
                                animation.Play("Apparition", PlayMode.StopAll);
                            }
                        }
                        if (b.tropheeSelect != null)
                        {
                            b.tropheeSelect.SetActive(true);
                        }
                        if (b.tropheeSelectName != null)
                        {
                            b.tropheeSelectName.text = trophee.tropheeName;
                        }
                        if (b.tropheeSelectDescripion != null)
                        {
                            b.tropheeSelectDescripion.text = trophee.tropheeDescription;
						
						    if (trophee.tropheeMystere == true && trophee.alreadyUnlocked == false)
						    {
						    	b.tropheeSelectDescripion.text = "Trophée Mystère...";
						    }
                        }
                        
                        if (trophee.valeurMax == 0 || trophee.alreadyUnlocked == true)
                        {
                            if (b.tropheeSelectValeur != null)
                            {
                                b.tropheeSelectValeur.gameObject.SetActive(false);
                            }
                        }
                        else
                        {
                            if (b.tropheeSelectValeur != null)
                            {
                                b.tropheeSelectValeur.gameObject.SetActive(true);
                                b.tropheeSelectValeur.text = trophee.valeurNow + " / " + trophee.valeurMax;
							
							    if (trophee.tropheeMystere == true && trophee.alreadyUnlocked == false)
							    {
							    	b.tropheeSelectValeur.gameObject.SetActive(false);
							    }
                            }
                        }
                    }
                }
            }
		}
	}
    
    /// <summary>
    /// Starts a check of every locked entry without waiting; callers can poll tryingToUnlockAll.
    /// </summary>
    public void TryToUnlockTrophee()
    {
        StartCoroutine(TryToUnlockRoutine());
    }
    /// <summary>
    /// Starts a check of entry i without waiting; callers can poll tryingToUnlock.
    /// </summary>
    public void TryToUnlockTrophee(int i)
    {
        StartCoroutine(TryToUnlockRoutine(i));
    }
    
    /// <summary>
    /// Keeps tryingToUnlockAll true for the whole pass. It waits one frame, then checks each locked
    /// entry in turn, waiting for each one and any window it opens. The flag is cleared at the end
    /// even when tropheeMode is false.
    /// </summary>
    IEnumerator TryToUnlockRoutine()
    {
        if (tropheeMode)
        {
            tryingToUnlockAll = true;

            yield return null;

            for (int i = 1; i < tropheeList.Length; i++)
            {
                if (tropheeList[i] != null)
                {
                    if (tropheeList[i].alreadyUnlocked == false)
                    {
                        yield return StartCoroutine(TryToUnlockRoutine(i));
				    }
				}
            }

            tryingToUnlockAll = false;
		}
        tryingToUnlockAll = false;
    }
    
    /// <summary>
    /// Set for the length of one per-index check. Overlapping checks share it, so the first one to
    /// finish clears it.
    /// </summary>
    public bool tryingToUnlock = false;
    public bool tryingToUnlockAll = false;
    IEnumerator TryToUnlockRoutine(int i)
    {
        if (tropheeMode)
        {
            tryingToUnlock = true;

            if (tropheeList[i] != null)
            {
                Trophee trophee = tropheeList[i];

                if (trophee.alreadyUnlocked == false)
                {
                    // Checks run only in the scene kinds the entry allows; otherwise the entry
                    // stays locked and valeurNow is not refreshed.
                    if ((Map.Instance != null && trophee.mapUnlock) ||  (GameManager.Instance != null && trophee.levelUnlock))
                    {
                        bool unlockTrophee = false;

                        // Three kinds of rules are used: fixed conditions (1, 16), "OK" flags that
                        // other code saves (6, 7, 13, 15), and counters loaded into valeurNow and
                        // compared with valeurMax. Any index outside 1 to 16 leaves unlockTrophee
                        // false.
                        switch (i)
                        {
                            case 1:
                            {
                                if (Map.Instance != null)
                                {
                                    // Both totals must match exactly, 25 gifts and 75 stars; 24
                                    // gifts and 75 stars stays locked.
                                    if (Map.Instance.totalGift == 25 && Map.Instance.totalStars == 75)
                                    {
                                        unlockTrophee = true;
                                    }
                                }
                                break;
                            }
                            case 2:
                            {
                                trophee.valeurNow = PlayerPrefs.GetInt("Stats_Cacas");
                                if (trophee.valeurNow >= trophee.valeurMax)
                                {
                                    unlockTrophee = true;
                                }
                                break;
                            }
                            case 3:
                            {
                                trophee.valeurNow = PlayerPrefs.GetInt("Stats_Parties");
                                if (trophee.valeurNow >= trophee.valeurMax)
                                {
                                    unlockTrophee = true;
                                }
                                break;
                            }
                            case 4:
                            {
                                trophee.valeurNow = PlayerPrefs.GetInt("TropheeDate");
                                if (trophee.valeurNow >= trophee.valeurMax)
                                {
                                    unlockTrophee = true;
                                }
                                break;
                            }
                            case 5:
                            {
                                trophee.valeurNow = PlayerPrefs.GetInt("TropheeBenou");
                                if (trophee.valeurNow >= trophee.valeurMax)
                                {
                                    unlockTrophee = true;
                                }
                                break;
                            }
                            case 6:
                            {
                                if (PlayerPrefs.GetString("TropheePapi") == "OK")
                                {
                                    unlockTrophee = true;
                                }
                                break;
                            }
                            case 7:
                            {
                                if (PlayerPrefs.GetString("TropheeGaspard") == "OK")
                                {
                                    unlockTrophee = true;
                                }
                                break;
                            }
                            case 8:
                            {
                                trophee.valeurNow = PlayerPrefs.GetInt("17_Score");
                                if (trophee.valeurNow >= trophee.valeurMax)
                                {
                                    unlockTrophee = true;
                                }
                                break;
                            }
                            case 9:
                            {
                                trophee.valeurNow = PlayerPrefs.GetInt("TropheeMarcel");
                                if (trophee.valeurNow >= trophee.valeurMax)
                                {
                                    unlockTrophee = true;
                                }
                                break;
                            }                    
                            case 10:
                            {
                                trophee.valeurNow = PlayerPrefs.GetInt("TropheeEtoile");
                                if (trophee.valeurNow >= trophee.valeurMax)
                                {
                                    unlockTrophee = true;
                                }
                                break;
                            }                    
                            case 11:
                            {
                                trophee.valeurNow = PlayerPrefs.GetInt("TropheeWin");
                                if (trophee.valeurNow >= trophee.valeurMax)
                                {
                                    unlockTrophee = true;
                                }
                                break;
                            }                    
                            case 12:
                            {
                                // When both exist, ScoreManager's current score overrides the
                                // Map's best score. For example, a best of 900 and a current score
                                // of 300 give a valeurNow of 300.
                                if (Map.Instance != null)
                                {
                                    trophee.valeurNow = Map.Instance.bestScore;
                                }
                                if (ScoreManager.Instance != null)
                                {
                                    trophee.valeurNow = ScoreManager.Instance.CurrentScore;
                                }
                                if (trophee.valeurNow >= trophee.valeurMax)
                                {
                                    unlockTrophee = true;
                                }
                                break;
                            }                    
                            case 13:
                            {
                                if (PlayerPrefs.GetString("TropheeShuffle") == "OK")
                                {
                                    unlockTrophee = true;
                                }
                                break;
                            }                    
                            case 14:
                            {
                                trophee.valeurNow = PlayerPrefs.GetInt("TropheeTricheur");
                                if (trophee.valeurNow >= trophee.valeurMax)
                                {
                                    unlockTrophee = true;
                                }
                                break;
                            }                    
                            case 15:
                            {
                                if (PlayerPrefs.GetString("TropheeDelete") == "OK")
                                {
                                    unlockTrophee = true;
                                }
                                break;
                            }                    
                            case 16:
                            {
                                // This unlocks only while character 10 is the level character.
                                if (PlayerPrefs.GetInt("CharacterLevel") == 10)
                                {
                                    unlockTrophee = true;
                                }
                                break;
                            }                    
                        }
                        
                        // The unlock is saved and flagged before the window opens, so a check that
                        // runs during the window wait already sees it as unlocked.
                        if (unlockTrophee)
                        {
                            totalTropheeUnlock ++;

                            PlayerPrefs.SetString("Trophee" + i, "OK");
                            
                            trophee.alreadyUnlocked = true;

                            string textMessage = "Tu as débloqué le \n" + trophee.tropheeName + " !";
                            Sprite imageMessage = trophee.tropheeSprite;

                            SetupTropheeButton(i);

                            // Without a UIManager or MessageWindow, the unlock still happens but
                            // no window is shown.
                            if (UIManager.Instance != null)
                            {
                                MessageWindow messageWindow = UIManager.Instance.messageWindow;
                                if (messageWindow != null)
                                {
                                    yield return null;
                                
                                    // Waits until no other window holds the shared flag, then
                                    // claims it and waits until it is cleared again. Unlock
                                    // windows and Tuto pages use the same flag, so they appear one
                                    // at a time and never overlap.
                                    while(messageWindow.isWaitingForUnlockWindow == true)
                                    {
                                        yield return null;
                                    }

                                    messageWindow.isWaitingForUnlockWindow = true;
                                    messageWindow.ShowUnlockMessage("Bravo !", imageMessage, textMessage, false);

                                    while(messageWindow.isWaitingForUnlockWindow == true)
                                    {
                                        yield return null;
                                    }

                                    yield return null;
                                }
                            }
                        }
                    }
                }
            }
            
            tryingToUnlock = false;
		}
        tryingToUnlock = false;
    }
    
    /// <summary>
    /// Works only with a GameManager present. It raises or sets the stored values that checks 5, 6
    /// and 7 read later; it unlocks nothing by itself. For example, TropheeBenou going from 14 to
    /// 15 lets the next check unlock trophy 5 in "Classique".
    /// </summary>
    public void MAJtrophee()
    {
        if (tropheeMode)
        {
            if (GameManager.Instance != null)
            {
                // Trophy 5 counts games finished with character 0.
                if (PlayerPrefs.GetInt("CharacterLevel") == 0)
                {
                    int tropheeBenou = PlayerPrefs.GetInt("TropheeBenou");
                    tropheeBenou ++;
                    PlayerPrefs.SetInt("TropheeBenou", tropheeBenou);
                }

                if (GameManager.Instance.levelNumber == 25)
                {
                    LevelGoal lv = GameManager.Instance.GetComponent<LevelGoal>();
                    if (lv != null)
                    {
                        // On level 25, having 7 or more moves left sets the "TropheePapi" flag,
                        // which check 6 reads.
                        if (lv.movesLeft >= 7)
                        {
                            PlayerPrefs.SetString("TropheePapi", "OK");
                        }
                    }
                }

                if (GameManager.Instance != null)
                {
                    // Trophy 7 is flagged when level 16 is played with character 11.
                    if (GameManager.Instance.levelNumber == 16 && PlayerPrefs.GetInt("CharacterLevel") == 11)
                    {
                        PlayerPrefs.SetString("TropheeGaspard", "OK");
                    }
                }
            }
        }
    }
}
