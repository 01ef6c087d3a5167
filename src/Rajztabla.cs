/*
 * Runs a two-stage puzzle board. In the RAJZ stage the player types what each drawing in rajzok
 * shows, either on the keyboard or on a touchscreen. The text is folded to A to Z and checked
 * against the drawing's comma-separated answers, and each correct answer advances rajzIndex until
 * the board switches to the PASSWORD stage. In that stage the solution text megfejtes is laid out
 * as one Text per character, and 26 letter cards and 26 slots are generated. Placing a card on a
 * slot writes that card's letter wherever the slot's letter occurs and saves the mapping in
 * TheGame.curSave. While the board is open the time scale is 0, so its timers use unscaled time,
 * and a help countdown offers one unfilled letter at a time.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;
public class Rajztabla : MonoBehaviour {

    /// <summary>
    /// Current typed answer in the RAJZ stage, kept in upper case; HandleInput caps it at 20
    /// characters and it is cleared after each correct answer.
    /// </summary>
    private string input = string.Empty;
    /// <summary>
    /// Drawings shown in order; rajzIndex points at the current one, and reaching the array's
    /// length ends the RAJZ stage.
    /// </summary>
    public Rajz[] rajzok;

    public GameObject rajzosPart;
    public GameObject kotosPart;

    public Image rajzKep;
    public Text rajzInput;

    private int rajzIndex;

    public GameObject mftpPref;

    /// <summary>
    /// Solution text of the PASSWORD stage; each of its characters becomes one entry in texts, in
    /// the same order.
    /// </summary>
    [TextArea(1,10)]
    public string megfejtes;

    public enum RajztablaState { RAJZ, PASSWORD };
    public RajztablaState state;

    public Font alienFont;
    public Font handwriteFont;

    /// <summary>
    /// One Text object per character of megfejtes, so texts[i] shows megfejtes[i]; ChangeLetter and
    /// HideLetter index it that way.
    /// </summary>
    private List<GameObject> texts = new List<GameObject>();

    /// <summary>
    /// The 26 letters that get cards and slots; AcceptableString also uses it to reject anything
    /// outside A to Z.
    /// </summary>
    private char[] abc = { 'A', 'B', 'C', 'D', 'E', 'F', 'G', 'H', 'I', 'J', 'K', 'L', 'M', 'N', 'O', 'P', 'Q', 'R', 'S', 'T', 'U', 'V', 'W', 'X', 'Y', 'Z' };

    /// <summary>
    /// Card objects, one per letter of abc, created once by GenerateBetuKards.
    /// </summary>
    private GameObject[] betuKartyak;

    public GameObject betuKardPref;
    public RectTransform kartyaParent;
    public RectTransform slotParent;
    public GameObject kardSlotPrefab;

    public Texture2D kretaCursor;

    public float irasTimer;
    public AudioSource irasAudio;

    public ParticleSystem blackCloud;

    public RectTransform mftpParent;

    public char letterOnMouse = '0';

    /*
     * Support for mobile inputs
     */
    [Header("---Mobile Input---")]
    public InputField mobileInputField;
    /// <summary>
    /// Touchscreen keyboard opened by ShowKeyboard; Update polls it in the RAJZ stage and passes
    /// its text to MobileInputCheck once it is done.
    /// </summary>
    TouchScreenKeyboard keyboard;


    void Start()
    {
        // State is set to PASSWORD here, so Start runs the PASSWORD setup.
        state = RajztablaState.PASSWORD;

        if (state == RajztablaState.RAJZ)
        {
            rajzosPart.SetActive(true);
            kotosPart.SetActive(false);

            ShowRajz(rajzIndex);

            Cursor.SetCursor(kretaCursor, new Vector2(4, 3), CursorMode.Auto);
            TheGame.instance.lockCursor = true;

            TheGame.curSave.AddSpecialSave("RajztablaState", state.ToString());
        }
        else if (state == RajztablaState.PASSWORD)
        {
            rajzosPart.SetActive(false);
            kotosPart.SetActive(true);

            // Texts, cards and slots must exist first, because PlaceCardToSlot, reached from
            // UnhideSomeLetters and LoadLetterSaves, looks up cards and slots among the children
            // of kartyaParent and slotParent, and ChangeLetter writes into texts.
            SetUpTexts();

            GenerateBetuKards();
            GenerateKardSlots();

            UnhideSomeLetters(0.2f);

            // Restores every saved letter mapping, including letters revealed by UnhideSomeLetters
            // in an earlier session.
            LoadLetterSaves();

            Cursor.SetCursor(kretaCursor, new Vector2(4, 3), CursorMode.Auto);
            TheGame.instance.lockCursor = true;
        }

        // Kept so the help countdown can be reset and used for the fade ratio.
        origHelpTime = helpTime;
    }

    /// <summary>
    /// Slot objects made by GenerateKardSlots; ShowHelp searches them for ones that are not busy.
    /// </summary>
    [HideInInspector]
    public List<GameObject> cardSlots = new List<GameObject>();

    /// <summary>
    /// Seconds of unscaled time before ShowHelp offers a letter; Update counts it down.
    /// </summary>
    [Header("---LANG HELP---")]
    public float helpTime = 60;

    float origHelpTime;

    public MenuButton helpButton;

    /// <summary>
    /// Puts the card matching the offered letter on that letter's slot, so the help places the
    /// correct card, then restarts the countdown and hides the button, which lets Update count
    /// again.
    /// </summary>
    void BetuHelp(string letter)
    {
        PlaceCardToSlot(letter[0], letter[0]);

        helpTime = origHelpTime;
        
        helpButton.enabled = false;
        helpButton.GetComponentInChildren<Text>().enabled = false;
        
    }

    /// <summary>
    /// Drops any earlier keyboard reference and opens a new one, choosing the prompt by whether the
    /// language option is "Magyar".
    /// </summary>
    public void ShowKeyboard()
    {
        if (keyboard != null)
        {
            keyboard = null;
        }

        Debug.Log("ShowKeyboard");

        string msg;

        if (Options.instance.languange == "Magyar")
        {
            msg = "Mi van a képen?";
        }
        else
        {
            msg = "What is on the picture?";
        }


        // The prompt is the placeholder only, so the keyboard opens empty.
        keyboard = new TouchScreenKeyboard(string.Empty, TouchScreenKeyboardType.Default,
            false, false, false, false, msg);

    }

    /// <summary>
    /// Offers the letter of a random slot that is not busy: the letter goes on the help button's
    /// label and value, the button sound plays and the button is enabled, which stops the countdown
    /// in Update.
    /// </summary>
    void ShowHelp()
    {
        char fool = ' ';

        List<KartyaSlot> freeSlots = new List<KartyaSlot>();

        for (int i = 0; i < cardSlots.Count; i++)
        {
            if (!cardSlots[i].GetComponent<KartyaSlot>().busy)
            {
                freeSlots.Add(cardSlots[i].GetComponent<KartyaSlot>());
            }
        }

        // With every slot filled, nothing is offered and the button stays disabled.
        if (freeSlots.Count == 0)
        {
            return;
        }

        fool = freeSlots[Random.Range(0, freeSlots.Count)].letter;


        helpButton.GetComponentInChildren<Text>().text = fool+"";
        helpButton.GetComponent<AudioSource>().Play();

        helpButton.value = fool + "";
        helpButton.enabled = true;
        helpButton.GetComponentInChildren<Text>().enabled = true;
    }

    /// <summary>
    /// Opening the board pauses the game by turning player control off and setting the time scale
    /// to 0; Exit undoes both.
    /// </summary>
    void OnEnable()
    {
        TheGame.playerControll = false;
        Time.timeScale = 0;

        if (state == RajztablaState.RAJZ)
        {
            rajzosPart.SetActive(true);
            kotosPart.SetActive(false);

            ShowRajz(rajzIndex);

            Cursor.SetCursor(kretaCursor, new Vector2(4, 3), CursorMode.Auto);
            TheGame.instance.lockCursor = true;
        }
        else
        {
            rajzosPart.SetActive(false);
            kotosPart.SetActive(true);

            Cursor.SetCursor(kretaCursor, new Vector2(4, 3), CursorMode.Auto);
            TheGame.instance.lockCursor = true;
        }
    }

    /// <summary>
    /// Stops the writing sound, restores the time scale and player control, releases the cursor
    /// lock and resets the cursor, then hides the board.
    /// </summary>
    public void Exit()
    {

        irasAudio.Stop();

        Time.timeScale = 1;
        TheGame.playerControll = true;

        TheGame.instance.lockCursor = false;
        TheGame.instance.SetCursor(TheGame.CursorType.DEFAULT);

        this.gameObject.SetActive(false);
    }

    void Update()
    {
        switch (state)
        {
            case RajztablaState.RAJZ:

                // Touchscreen answers are checked only once the keyboard reports done.
                if(keyboard != null && keyboard.done)
                {
                    MobileInputCheck();
                }

                rajzInput.text = input;

                // HandleInput sets irasTimer to 0.5 on each accepted character, so the writing
                // sound pauses once half a second passes with no typing.
                if (irasTimer > 0)
                {
                    irasTimer -= Time.unscaledDeltaTime;
                }
                else
                {
                    if (irasAudio.isPlaying)
                    {
                        irasAudio.Pause();
                    }
                }

                break;
            case RajztablaState.PASSWORD:

                // The countdown runs only while the help button is disabled; ShowHelp enabling it
                // halts the countdown until BetuHelp resets it.
                if (!helpButton.enabled)
                {
                    helpTime -= Time.unscaledDeltaTime;

                    if (helpTime <= 0)
                    {
                        ShowHelp();
                    }

                    Color col = helpButton.gameObject.GetComponent<Image>().color;

                    // The button's alpha follows the elapsed part of the countdown: with 60
                    // seconds, after 15 seconds helpTime is 45 and the alpha is 0.25.
                    col.a = 1 - helpTime / origHelpTime;

                    helpButton.gameObject.GetComponent<Image>().color = col;

                }

                break;
        }

        // Advanced by hand with unscaled time so the cloud keeps animating while the time scale is
        // 0.
        blackCloud.Simulate(Time.unscaledDeltaTime, true, false);
    }

    /// <summary>
    /// Reads one save key per letter, "RajzLetter_" plus the letter; a stored value puts the card
    /// with its first character on that letter's slot.
    /// </summary>
    void LoadLetterSaves()
    {
        for (int i = 0; i < abc.Length; i++)
        {
            string t = TheGame.curSave.GetSpecialSave("RajzLetter_" + abc[i].ToString().ToUpper());

            if (t != null)
            {
                

                PlaceCardToSlot(abc[i], t[0]);
            }
        }
    }

    /// <summary>
    /// Writes toLetter, upper-cased and in the handwriting font, at every position of megfejtes
    /// that matches origLetter regardless of case, then saves the mapping under origLetter.
    /// </summary>
    public void ChangeLetter(char origLetter, char toLetter)
    {
        char[] c = megfejtes.ToCharArray();

        for (int i = 0; i < c.Length; i++)
        {

            if (c[i].ToString().ToUpper() == origLetter.ToString().ToUpper())
            {
                texts[i].GetComponent<Text>().text = toLetter.ToString().ToUpper();
                texts[i].GetComponent<Text>().font = handwriteFont;
            }
        }

        TheGame.curSave.AddSpecialSave("RajzLetter_" + origLetter, toLetter.ToString());
    }

    /// <summary>
    /// Distinct solution letters still to be revealed, filled by UnhideSomeLetters and read by
    /// CanIUseThisLetter.
    /// </summary>
    List<char> letters;

    public void UnhideSomeLetters(float percent)
    {
        // The "LettersUnhided" flag makes this run once per save; the revealed letters come back
        // later through LoadLetterSaves because ChangeLetter saved them.
        if(TheGame.curSave.GetSpecialSave("LettersUnhided") == "true")
        {
            return;
        }

        TheGame.curSave.AddSpecialSave("LettersUnhided", "true");

        letters = new List<char>();
        char[] thString = megfejtes.ToUpper().ToCharArray();

        for (int i = 0; i < thString.Length; i++)
        {
            bool alreadyAdded = false;
            foreach (char item in letters)
            {
                if (item == thString[i] || thString[i] == ' ')
                {
                    alreadyAdded = true;
                    break;
                }
            }

            if (!alreadyAdded)
            {
                letters.Add(thString[i]);
            }
        }

        // Number of letters to reveal, rounded down: 12 distinct letters at 0.2 gives 2, and fewer
        // than 5 gives 0.
        int max = Mathf.FloorToInt(letters.Count * percent);

        for (int j = 0; j < max; j++)
        {
            char rChar = letters[Random.Range(0, letters.Count)];

            // A refused letter does not count, so j is stepped back and another random letter is
            // drawn; an accepted one is removed from the list so it cannot be picked twice.
            if (CanIUseThisLetter(rChar))
            {
                letters.Remove(rChar);
                PlaceCardToSlot(rChar, rChar);
            }
            else
            {
                j--;
            }
        }
    }

    /// <summary>
    /// Builds the distinct upper-case letters of the word after the last space of megfejtes, or of
    /// the whole text if it has no space.
    /// </summary>
    bool CanIUseThisLetter(char theLetter)
    {
        char[] thString = megfejtes.ToCharArray();

        string firstWord = string.Empty;

        for (int i = 0; i < thString.Length; i++)
        {
            if(thString[i] != ' ')
            {
                firstWord += thString[i];
            }
            else
            {
                firstWord = string.Empty;
            }
        }

        firstWord = firstWord.ToUpper();

        Debug.Log(firstWord);

        List<char> letters = new List<char>();

        for (int i = 0; i < firstWord.Length; i++)
        {
            if(!letters.Contains(firstWord[i]))
            {
                letters.Add(firstWord[i]);
            }

        }

        // Letters of that word are refused while this.letters holds more entries than the word has
        // distinct letters; other letters are always accepted. With 8 letters left and a last word
        // of 5 distinct letters, its letters are refused.
        if (letters.Contains(theLetter))
        {
            if (this.letters.Count > letters.Count)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        else
        {

            return true;
        }
    }

    /// <summary>
    /// Finds the slot for theLetter and the card for cardLetter by exact character match; if either
    /// is missing, it logs and returns with nothing changed.
    /// </summary>
    void PlaceCardToSlot(char theLetter, char cardLetter)
    {
        Transform slot = null;
        for (int i = 0; i < slotParent.transform.childCount; i++)
        {
            if (slotParent.transform.GetChild(i).GetComponent<KartyaSlot>().letter == theLetter)
            {
                slot = slotParent.transform.GetChild(i);
                break;
            }
        }

        if (slot == null)
        {
            Debug.Log("Hiba, slot nem található. " + theLetter);
            return;
        }

        Transform card = null;
        for (int i = 0; i < kartyaParent.transform.childCount; i++)
        {
            if (kartyaParent.transform.GetChild(i).GetComponent<BetuKartya>().letter == cardLetter)
            {
                card = kartyaParent.transform.GetChild(i);
                break;
            }
        }

        if (card == null)
        {
            Debug.Log("Hiba, kártya nem található. " + cardLetter);
            return;
        }

        // Only a matching slot and card make the slot busy, holding that card.
        if (slot != null && card != null)
        {
            slot.gameObject.GetComponent<KartyaSlot>().busy = true;
            slot.gameObject.GetComponent<KartyaSlot>().curLetter = cardLetter;
        }

        // The card is moved to the slot's local position, 25 units lower.
        Vector3 oP = slot.gameObject.GetComponent<RectTransform>().localPosition;
        oP.y -= 25;

        card.gameObject.GetComponent<RectTransform>().localPosition = oP;

        // Reveals the slot's letter as the card placed on it and saves it.
        ChangeLetter(theLetter, cardLetter);
    }

    /// <summary>
    /// Puts the original letter back, upper-cased and in the alien font, at every matching position
    /// of megfejtes.
    /// </summary>
    public void HideLetter(char origLetter)
    {
        Debug.Log(origLetter);

        char[] c = megfejtes.ToCharArray();

        for (int i = 0; i < c.Length; i++)
        {

            if (c[i].ToString().ToUpper() == origLetter.ToString().ToUpper())
            {
                texts[i].GetComponent<Text>().text = origLetter.ToString().ToUpper();
                texts[i].GetComponent<Text>().font = alienFont;
            }
        }
    }

    /// <summary>
    /// Returns the local position of the card with a matching letter, or zero if none matches; a
    /// later match would overwrite an earlier one.
    /// </summary>
    public Vector2 GetLetterPos(char letter)
    {
        Vector2 ret = Vector2.zero;

        for (int i = 0; i < betuKartyak.Length; i++)
        {
            if (betuKartyak[i].GetComponent<BetuKartya>().letter == letter)
            {
                Vector3 pos = (betuKartyak[i].GetComponent<RectTransform>().localPosition);

                ret = pos;
            }
        }

        return ret;
    }

    /// <summary>
    /// Skips when slots already exist, since Start and both answer paths call it.
    /// </summary>
    void GenerateKardSlots()
    {
        if(cardSlots.Count != 0)
        {
            return;
        }

        Vector2[] postyPosis = new Vector2[abc.Length];

        float firstX = -720;
        float xDecrSize = 120;

        float yDecrSize = 150;
        float origY = -100;

        for (int i = 0; i < abc.Length; i++)
        {
            // Slots A to M (indexes 0 to 12) form the lower row at y -250 and N to Z the upper row
            // at y -100, spaced 120 apart from x -720: M lands at (720, -250) and N at (-720,
            // -100).
            if (i > (12))
            {
                postyPosis[i] = new Vector2(firstX + (xDecrSize * (i - 13)), origY);
            }
            else
            {
                postyPosis[i] = new Vector2(firstX + (xDecrSize * (i)), origY - yDecrSize);
            }
            
        }

        for (int i = 0; i < abc.Length; i++)
        {
            GameObject kSlot = Instantiate(kardSlotPrefab);
            kSlot.name = "kardSlot_" + abc[i];

            kSlot.GetComponent<KartyaSlot>().SetLetter(abc[i]);
            kSlot.GetComponent<KartyaSlot>().rTabla = this;

            kSlot.GetComponent<RectTransform>().SetParent(slotParent, false);
            Vector2 pos = postyPosis[i];
            kSlot.GetComponent<RectTransform>().localPosition = pos;

            cardSlots.Add(kSlot);
        }
    }

    /// <summary>
    /// Skips when cards already exist; otherwise it makes one card per letter in a single row.
    /// </summary>
    void GenerateBetuKards()
    {
        if(betuKartyak != null)
        {
            return;
        }

        betuKartyak = new GameObject[abc.Length];

        Vector2 firstBetuPos = new Vector2(-750, -380);

        for (int i = 0; i < abc.Length; i++)
        {
            betuKartyak[i] = Instantiate(betuKardPref);

            RectTransform rt = betuKartyak[i].GetComponent<RectTransform>();

            rt.SetParent(kartyaParent, false);

            // Cards start at (-750, -380) and step 60 to the right, so Z sits at x 750.
            rt.localPosition = new Vector2(firstBetuPos.x + (i*60), firstBetuPos.y);

            BetuKartya bk = betuKartyak[i].GetComponent<BetuKartya>();

            bk.SetLetter(abc[i]);
            bk.rTabla = this;
        }
    }

    /// <summary>
    /// Skips when texts already exist; otherwise it splits the upper-cased solution into rows and
    /// lays out one Text per character.
    /// </summary>
    void SetUpTexts()
    {
        if(texts.Count != 0)
        {
            return;
        }

        char[] chars = megfejtes.ToUpper().ToCharArray();

        List<string> rowWords = new List<string>();

        rowWords.Add(string.Empty);

        for (int i = 0; i < chars.Length; i++)
        {
            if(chars[i] != ' ')
            {
                rowWords[rowWords.Count - 1] += chars[i];
            }
            else
            {
                // A space ends a row only once the row is over 15 characters, and that space then
                // starts the new row, so each character still yields exactly one Text; a 16-letter
                // word followed by a space puts the space at the start of row two.
                if (rowWords[rowWords.Count - 1].Length > 15)
                {
                    rowWords.Add(" ");
                }
                else
                {
                    rowWords[rowWords.Count - 1] += " ";
                }
            }
        }

        foreach (var rowWord in rowWords)
        {
            char[] letters = rowWord.ToCharArray();

            int spaces = 0;

            for (int i = 0; i < letters.Length; i++)
            {
                if (letters[i] == ' ')
                {
                    spaces++;
                }
            }

            // Row width counts 50 per space and 80 per letter, and the row starts at minus half of
            // it so it is centred: "AB C" is 290 wide and starts at -145.
            float thiswidth = (spaces * 50) + ((letters.Length - spaces) * 80);

            float firstXpos = -thiswidth * 0.5f;

            // Rows step down 75 from y 400, using the row's index in rowWords.
            float firstYpos = 400 - (rowWords.IndexOf(rowWord) * 75);

            for (int i = 0; i < letters.Length; i++)
            {
                GameObject mName = Instantiate(mftpPref);

                mName.name = "mftp_"+letters[i];

                mName.transform.SetParent(mftpParent, false);
                mName.GetComponent<Text>().text = letters[i] + "";

                RectTransform rt = mName.GetComponent<RectTransform>();

                Vector3 pos = rt.localPosition;

                Vector2 size = rt.sizeDelta;

                rt.localScale = Vector3.one;

                if(letters[i] == ' ')
                {
                    size = new Vector2(50, 100);
                }
                else
                {
                    size = new Vector2(80, 100);
                }

                // Each character is centred in its own width, so the first letter of "AB C" lands
                // at -145 + 40 = -105.
                pos = new Vector3(firstXpos+(size.x * 0.5f), firstYpos, 0);

                firstXpos += size.x;
                

                rt.sizeDelta = size;
                rt.localPosition = pos;

                texts.Add(mName);
            }
        }
    }

    /// <summary>
    /// Splits the current drawing's upper-cased answers at commas and returns true when one part
    /// equals input exactly.
    /// </summary>
    bool CheckInput()
    {

        char[] answers = rajzok[rajzIndex].answers.ToUpper().ToCharArray();

        string[] ansWords;

        // One part per comma plus one: "CAT,DOG" has one comma and gives two parts, and input
        // "DOG" then matches.
        int numOfAnso = 1;
        int order = 0;

        for (int i = 0; i < answers.Length; i++)
        {
            if(answers[i] == ',')
            {
                numOfAnso++;
            }
        }

        ansWords = new string[numOfAnso];

        for (int i = 0; i < answers.Length; i++)
        {
            if (answers[i] == ',')
            {
                order++;
            }
            else
            {
                ansWords[order] += answers[i];
            }
        }

        for (int i = 0; i < ansWords.Length; i++)
        {
            ansWords[i].ToUpper();
            input.ToUpper();

            if (ansWords[i] == input)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Upper-cases one character and folds accented vowels to plain ones, for example "é" to "E"
    /// and "ő" to "O", so accented typing can match answers made of A to Z.
    /// </summary>
    string HunString(string curText)
    {
        string ret;
        switch (curText.ToUpper())
        {
            case "Á": ret = "A"; break;
            case "É": ret = "E"; break;
            case "Í": ret = "I"; break;
            case "Ú": ret = "U"; break;
            case "Ü": ret = "U"; break;
            case "Ű": ret = "U"; break;
            case "Ó": ret = "O"; break;
            case "Ö": ret = "O"; break;
            case "Ő": ret = "O"; break;
            default: ret = curText.ToUpper(); break;
        }

        return ret;
    }

    /// <summary>
    /// Folds the touchscreen text character by character and drops the whole text if any character
    /// is not A to Z, so a space rejects it.
    /// </summary>
    public void MobileInputCheck()
    {
        string theInput = keyboard.text.ToLower();
        string hunInput = string.Empty;

        for (int i = 0; i < theInput.Length; i++)
        {
            string newst = HunString(theInput[i]+"");

            if(!AcceptableString(newst))
            {
                return;
            }

            hunInput += newst;
        }

        // This exact string switches the board to the PASSWORD stage at once, with the same setup
        // and save as finishing all drawings.
        if (hunInput.ToLower() == "chucknorris")
        {
            rajzosPart.SetActive(false);
            kotosPart.SetActive(true);

            SetUpTexts();

            GenerateBetuKards();
            GenerateKardSlots();

            UnhideSomeLetters(0.2f);

            LoadLetterSaves();

            if (irasAudio.isPlaying)
            {
                irasAudio.Stop();
            }
            irasTimer = 0;

            state = RajztablaState.PASSWORD;

            TheGame.curSave.AddSpecialSave("RajztablaState", state.ToString());
        }
        
        // Accepted text replaces input rather than being appended, since the keyboard delivers the
        // whole answer.
        input = hunInput.ToUpper();

        // A correct answer clears the input field, bursts the cloud, saves the new rajzIndex under
        // "RajztablaRajzState" and shows the next drawing; after the last one, the PASSWORD setup
        // runs and the new state is saved.
        if (CheckInput())
        {
            mobileInputField.text = string.Empty;
            blackCloud.Emit(1000);
            rajzIndex++;


            TheGame.curSave.AddSpecialSave("RajztablaRajzState", rajzIndex.ToString());

            input = string.Empty;
            if (rajzIndex < rajzok.Length)
            {
                ShowRajz(rajzIndex);
            }
            else
            {
                rajzosPart.SetActive(false);
                kotosPart.SetActive(true);

                SetUpTexts();

                GenerateBetuKards();
                GenerateKardSlots();

                UnhideSomeLetters(0.2f);

                LoadLetterSaves();

                if (irasAudio.isPlaying)
                {
                    irasAudio.Stop();
                }
                irasTimer = 0;

                state = RajztablaState.PASSWORD;

                TheGame.curSave.AddSpecialSave("RajztablaState", state.ToString());
            }
        }
    }

    /// <summary>
    /// Keyboard path of the RAJZ stage: edits input from the key pressed this frame and checks the
    /// answer after each accepted character.
    /// </summary>
    void HandleInput()
    {
        string curInput = HInput.GetKeyPressDown().ToString();
        // Backspace rebuilds input from every character but the last.
        if (curInput == "Backspace" && input.Length > 0)
        {
            char[] chs = input.ToCharArray();

            string d = string.Empty;

            for (int i = 0; i < input.Length-1; i++)
            {
                d += chs[i];
            }

            input = d;

        }else if (Input.inputString != string.Empty && input.Length < 20)
        {
            // A space is not accepted as the first character.
            if (Input.inputString == " " && input.Length == 0)
            {
                return;
            }

            // Each typed character passes through HunString and AcceptableString, so only text
            // that folds to A to Z is appended.
            string newst = HunString(Input.inputString);

            if (!AcceptableString(newst))
            {
                return;
            }

            input += newst;

            if(input.ToLower() == "chucknorris")
            {
                rajzosPart.SetActive(false);
                kotosPart.SetActive(true);

                SetUpTexts();

                GenerateBetuKards();
                GenerateKardSlots();

                UnhideSomeLetters(0.2f);

                LoadLetterSaves();

                if (irasAudio.isPlaying)
                {
                    irasAudio.Stop();
                }
                irasTimer = 0;

                state = RajztablaState.PASSWORD;

                TheGame.curSave.AddSpecialSave("RajztablaState", state.ToString());
            }

            // Each accepted character keeps the writing sound going for another half second;
            // Update pauses it afterwards.
            irasTimer = 0.5f;

            if (!irasAudio.isPlaying)
            {
                irasAudio.Play();
            }

            // Same success path as MobileInputCheck: cloud burst, new index saved, then the next
            // drawing or, after the last, the PASSWORD setup.
            if (CheckInput())
            {
                MobileDebug.Log("Input Oks");
                blackCloud.Emit(1000);
                rajzIndex++;


                TheGame.curSave.AddSpecialSave("RajztablaRajzState", rajzIndex.ToString());

                input = string.Empty;
                if (rajzIndex < rajzok.Length)
                {
                    ShowRajz(rajzIndex);
                }
                else
                {
                    rajzosPart.SetActive(false);
                    kotosPart.SetActive(true);

                    SetUpTexts();

                    GenerateBetuKards();
                    GenerateKardSlots();

                    UnhideSomeLetters(0.2f);

                    LoadLetterSaves();

                    if (irasAudio.isPlaying)
                    {
                        irasAudio.Stop();
                    }
                    irasTimer = 0;

                    state = RajztablaState.PASSWORD;

                    TheGame.curSave.AddSpecialSave("RajztablaState", state.ToString());
                }
            }
        }
    }

    /// <summary>
    /// Looks only at the first character: true when, upper-cased, it is one of abc.
    /// </summary>
    bool AcceptableString(string input)
    {

        for (int i = 0; i < abc.Length; i++)
        {

            if (input[0].ToString().ToUpper() == abc[i].ToString().ToUpper())
            {
                return true;
            }
        }

        return false;

    }

    /// <summary>
    /// Shows the drawing at index on rajzKep; the answer paths call it only while rajzIndex is
    /// below rajzok.Length.
    /// </summary>
    void ShowRajz(int index)
    {
        rajzKep.sprite = rajzok[index].image;
    }

}
