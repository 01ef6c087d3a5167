/*
 * Runs a piano minigame with game time frozen and player control off. fogak are the key images,
 * each matched by index with a key in fogKeys and a pressed sprite; bociBoci is the tune. In
 * GYAKORLO, each correct note moves kottaLegy along the score and fogLegy to the next key, and any
 * wrong key restarts the tune. Finishing the tune switches to ELES, where each note must also fall
 * within a time window set by the previous note's length. Completing ELES calls Finish, and Exit
 * gives control back without finishing.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;


public class ZongoraPok : MonoBehaviour
{
    /// <summary>
    /// Each entry needs Image, AudioSource and MenuImageButton components, matched by index with
    /// fogKeys and pressedFogPics.
    /// </summary>
    public GameObject[] fogak;
    public Hangjegy[] bociBoci;
    public KottaLegy kottaLegy;
    public KottaLegy fogLegy;
    public enum State
    {
        GYAKORLO,
        ELES
    }
    public State state = State.GYAKORLO;
    /// <summary>
    /// Bounds of the current note's ELES window, in unscaled seconds since enable.
    /// </summary>
    float minTime, maxTime;
    /// <summary>
    /// Accumulates unscaled time because timeScale is 0 while the minigame runs.
    /// </summary>
    float timeFromEnable;
    /// <summary>
    /// Position in bociBoci of the note to play next.
    /// </summary>
    int kottaIndex;
    public GameObject disableAtEnd;
    public GameObject enableAtEnd;

    Sprite[] originalFogPics;
    public Sprite[] pressedFogPics;
    /// <summary>
    /// Nine keys, one per entry in fogak. They are compared with note codes by name, ignoring case,
    /// so a code of 'a' matches KeyCode.A.
    /// </summary>
    public KeyCode[] fogKeys = new KeyCode[9] { KeyCode.A, KeyCode.S, KeyCode.D, KeyCode.F, KeyCode.G, KeyCode.H, KeyCode.J, KeyCode.K, KeyCode.L };
    /// <summary>
    /// Width in seconds of the window, centred on the expected press. It grows by 0.1 each time the
    /// right key is pressed outside the window.
    /// </summary>
    public float errorTime = 0.5f;
    /// <summary>
    /// Tracks whether the clock is inside the window. A correct note only counts in ELES while this
    /// is true.
    /// </summary>
    bool timeValid = true;

    private void OnEnable()
    {
        Debug.Log("Start");
        // Freezing time stops scaled gameplay, which is why this component's own clock uses
        // unscaled delta.
        Time.timeScale = 0;
        TheGame.playerControll = false;
        kottaIndex = 0;
        timeFromEnable = 0;
        // The unpressed sprites are recorded on every enable so CheckKeys can restore them after a
        // press.
        UploadOriginalFogPics();

        MobilControll.instance.active = false;
    }

    /// <summary>
    /// Ends the timed round by restoring time and swapping the enableAtEnd and disableAtEnd
    /// objects. It does not change playerControll or MobilControll.
    /// </summary>
    void Finish()
    {
        Debug.Log("ZongoraEnd");
        Time.timeScale = 1;
        enableAtEnd.SetActive(true);
        disableAtEnd.SetActive(false);
    }

    void UploadOriginalFogPics()
    {
        originalFogPics = new Sprite[fogak.Length];
        for (int i = 0; i < fogak.Length; i++)
        {
            originalFogPics[i] = fogak[i].GetComponent<Image>().sprite;
        }
    }

    /// <summary>
    /// Works at any point. It hides kottaLegy's cover and restores time, control and mobile input.
    /// state and errorTime are not reset here; OnEnable resets kottaIndex and the clock.
    /// </summary>
    public void Exit()
    {
        Debug.Log("Exit");
        Time.timeScale = 1;
        TheGame.playerControll = true;
        kottaLegy.TurnCover(false);
        MobilControll.instance.active = true;
        gameObject.SetActive(false);
    }

    void Update()
    {
        // Update still runs while timeScale is 0, so the frozen game does not stop the minigame.
        timeFromEnable += Time.unscaledDeltaTime;

        // Sounds and key sprites update for every key this frame before the press is judged.
        CheckKeys();

        switch (state)
        {
            case State.GYAKORLO:
                // Practice only checks that the right key was pressed, with no timing.
                if (IsItPressed(bociBoci[kottaIndex].code))
                {
                    kottaIndex++;
                    // Completing the tune once starts the timed round at the first note.
                    if(kottaIndex >= bociBoci.Length)
                    {
                        kottaIndex = 0;
                        state = State.ELES;
                        kottaLegy.TurnCover(true);
                        kottaLegy.GreenCover();
                        Debug.Log("Sikerült, mostmár ÉLESBEN");
                    }

                    // Index 0 means the score restarted, so the marker jumps back in 0.25 s.
                    // Otherwise it moves over 2 / hanyad of the note just played; for example,
                    // hanyad 4 gives 0.5 s.
                    if(kottaIndex == 0)
                    {
                        kottaLegy.GoTo(bociBoci[kottaIndex].position.localPosition, 0.25f);
                        fogLegy.GoTo(GetFogByChar(bociBoci[kottaIndex].code).transform.localPosition, 0.1f);
                    }
                    else
                    {
                        kottaLegy.GoTo(bociBoci[kottaIndex].position.localPosition, 2f/bociBoci[kottaIndex-1].hanyad);
                        fogLegy.GoTo(GetFogByChar(bociBoci[kottaIndex].code).transform.localPosition, 0.1f);
                    }
                }
                else if(WhatPressed() != KeyCode.None)
                {
                    // Any other key sends practice back to the first note and plays every key's
                    // sound at once as the error cue.
                    kottaIndex = 0;
                    kottaLegy.GoTo(bociBoci[kottaIndex].position.localPosition, 0.25f);
                    fogLegy.GoTo(GetFogByChar(bociBoci[kottaIndex].code).transform.localPosition, 0.1f);
                    RosszHang();
                }
                break;
            case State.ELES:
                // The first note of the timed round starts the clock; its window opens after 2 /
                // hanyad of this note minus half of errorTime.
                if (kottaIndex == 0)
                {
                    if(IsItPressed(bociBoci[0].code))
                    {
                        kottaIndex++;
                        kottaLegy.GoTo(bociBoci[kottaIndex].position.localPosition,2f/bociBoci[0].hanyad);
                        fogLegy.GoTo(GetFogByChar(bociBoci[kottaIndex].code).transform.localPosition, 0.1f);
                        // For example, hanyad 4 with errorTime 0.5 sets the window from 0.25 to
                        // 0.75 s after this press.
                        minTime = timeFromEnable + 2f / bociBoci[0].hanyad - errorTime / 2;
                        maxTime = minTime + errorTime;
                    }
                    else if(WhatPressed() != KeyCode.None)
                    {
                        // A wrong first key in ELES restarts at note 0 and resets the cover to
                        // green.
                        kottaIndex = 0;
                        kottaLegy.GoTo(bociBoci[kottaIndex].position.localPosition, 0.1f);
                        fogLegy.GoTo(GetFogByChar(bociBoci[kottaIndex].code).transform.localPosition, 0.1f);
                        RosszHang();
                        timeValid = true;
                        kottaLegy.GreenCover();
                    }
                }
                else if (IsItPressed(bociBoci[kottaIndex].code) && timeValid)
                {
                    // timeValid comes from the previous frame's window test, because the test
                    // below runs after the press is judged. The next note's window is measured
                    // from this press and this note's length.
                    minTime = timeFromEnable + 2f / bociBoci[kottaIndex].hanyad - errorTime / 2;
                    maxTime = minTime + errorTime;

                    kottaIndex++;
                    // Playing the last note in time ends the minigame.
                    if(kottaIndex >= bociBoci.Length)
                    {
                        Finish();
                    }
                    else
                    {
                        kottaLegy.GoTo(bociBoci[kottaIndex].position.localPosition, 2f / bociBoci[kottaIndex - 1].hanyad);
                        fogLegy.GoTo(GetFogByChar(bociBoci[kottaIndex].code).transform.localPosition, 0.1f);
                    }
                }
                else if(WhatPressed() != KeyCode.None)
                {
                    // The right key outside the window widens it by 0.1 s and resizes the cover to
                    // errorTime / 0.25 * 20; for example, 0.6 gives 48.
                    if(IsItPressed(bociBoci[kottaIndex].code) && !timeValid)
                    {
                        errorTime += 0.1f;
                        kottaLegy.ChangeCoverSize(errorTime / 0.25f * 20);
                    }
                    // Any miss, whether a wrong key or a mistimed right one, restarts from note 0.
                    kottaIndex = 0;
                    kottaLegy.GoTo(bociBoci[kottaIndex].position.localPosition, 0.1f);
                    fogLegy.GoTo(GetFogByChar(bociBoci[kottaIndex].code).transform.localPosition, 0.1f);
                    RosszHang();
                    timeValid = true;
                    kottaLegy.GreenCover();
                }
                // While waiting for a note, the cover is green inside the window and red outside
                // it, and only switches on a change. Right after a press the clock is still before
                // minTime, so the cover turns red until the window opens.
                if(kottaIndex != 0)
                {
                    if(timeFromEnable > minTime && timeFromEnable < maxTime)
                    {
                        if(timeValid == false)
                        {
                            timeValid = true;
                            kottaLegy.GreenCover();
                        }
                    }
                    else
                    {
                        if (timeValid)
                        {
                            timeValid = false;
                            kottaLegy.RedCover();
                        }
                    }
                }
                    break;
        }
    }

    /// <summary>
    /// Plays every key's sound at once as the error sound.
    /// </summary>
    void RosszHang()
    {
        for (int i = 0; i < fogak.Length; i++)
        {
            fogak[i].GetComponent<AudioSource>().Play();
        }
    }

    /// <summary>
    /// Finds the key image whose KeyCode name matches the note code, ignoring case, and returns
    /// null when none matches.
    /// </summary>
    GameObject GetFogByChar(char key)
    {
        for (int i = 0; i < fogKeys.Length; i++)
        {
            if(fogKeys[i].ToString().ToUpper() == key.ToString().ToUpper())
            {
                return fogak[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Plays the sound of each key pressed this frame by keyboard or on-screen button. It then
    /// shows the pressed sprite for keys held down or buttons in STAY, and the original sprite
    /// otherwise.
    /// </summary>
    void CheckKeys()
    {
        for (int i = 0; i < fogKeys.Length; i++)
        {
            if (Input.GetKeyDown(fogKeys[i]))
            {
                fogak[i].GetComponent<AudioSource>().Play();
            }
            else
            {
                if (fogak[i].GetComponent<MenuImageButton>().state == MenuImageButton.MenuImageButtonState.DOWN)
                {
                    fogak[i].GetComponent<AudioSource>().Play();
                }
            }
        }
        for (int i = 0; i < fogKeys.Length; i++)
        {
            if (Input.GetKey(fogKeys[i]) || fogak[i].GetComponent<MenuImageButton>().state == MenuImageButton.MenuImageButtonState.STAY)
            {
                // Assigning only on a change avoids resetting the Image every frame.
                if (fogak[i].GetComponent<Image>().sprite != pressedFogPics[i])
                    fogak[i].GetComponent<Image>().sprite = pressedFogPics[i];
            }
            else
            {
                if (fogak[i].GetComponent<Image>().sprite != originalFogPics[i])
                    fogak[i].GetComponent<Image>().sprite = originalFogPics[i];
            }
        }
    }

    /// <summary>
    /// Keyboard presses are checked before on-screen buttons, and within each the lowest index
    /// wins.
    /// </summary>
    KeyCode WhatPressed()
    {
        for (int i = 0; i < fogKeys.Length; i++)
        {
            if (Input.GetKeyDown(fogKeys[i]))
            {
                return fogKeys[i];
            }
        }

        for (int i = 0; i < fogKeys.Length; i++)
        {
            if (fogak[i].GetComponent<MenuImageButton>().state == MenuImageButton.MenuImageButtonState.DOWN)
            {
                return fogKeys[i];
            }
        }
        return KeyCode.None;
    }

    /// <summary>
    /// Returns true if any key or button pressed this frame matches kar, so the right key pressed
    /// together with a wrong one still counts as right.
    /// </summary>
    bool IsItPressed(char kar)
    {
        for (int i = 0; i < fogKeys.Length; i++)
        {
            if (Input.GetKeyDown(fogKeys[i]) || fogak[i].GetComponent<MenuImageButton>().state == MenuImageButton.MenuImageButtonState.DOWN)
            {
                if (fogKeys[i].ToString().ToUpper() == kar.ToString().ToUpper())
                {
                    return true;
                }
            }
        }
        return false;
    }
}

[Serializable]
public class Hangjegy
{
    /// <summary>
    /// Point on the score that the kottaLegy marker moves to for this note.
    /// </summary>
    public RectTransform position;
    /// <summary>
    /// The wait after this note is 2 / hanyad seconds, so 4 gives 0.5 s.
    /// </summary>
    public int hanyad = 4;
    /// <summary>
    /// Compared case-insensitively with the names in fogKeys.
    /// </summary>
    public char code = 'A';
}
