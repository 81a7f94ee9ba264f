/*
 * Runs a login screen that can switch in place to a registration form. PressNewUser and
 * PressBackToLogin show or hide the controls used only for registering, and they clear every
 * input. They also set inRegisterScene, which decides how Tab moves focus and whether Return
 * submits a login or a registration. A login connects through ChatServerController and sends the
 * name and password. A registration checks the email, username, password and birthday in that
 * order and stops at the first failure with an alert; if all pass, the fields go to
 * RegisterServer. Errors appear in a popup that ClickAlertOk hides.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;

public class LoginSceneHandler : MonoBehaviour
{
    #region Singleton
    private static LoginSceneHandler instance;
    /// <summary>
    /// Finds the handler lazily through a scene object named exactly "LoginSceneHandler". If that
    /// object is missing, the getter logs an error and returns null without caching anything, so
    /// the next access searches again. Callers must handle a null result.
    /// </summary>
    public static LoginSceneHandler Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject obj = GameObject.Find("LoginSceneHandler");
                if (!obj)
                {
                    Debug.Log("ERROR: The LoginSceneHandler was not found in this scene");
                    return null;
                }
                else
                    instance = obj.GetComponent<LoginSceneHandler>();
            }
            return instance;
        }
        private set { }

    }
    #endregion

    #region Serialize Fields
    [SerializeField]
    GameObject emailTitle;

    [SerializeField]
    GameObject usernameTitle;

    [SerializeField]
    GameObject passwordTitle;

    [SerializeField]
    GameObject birthdayTitle;

    [SerializeField]
    GameObject loginBtn;
    [SerializeField]
    GameObject newUserBtn;
    [SerializeField]
    GameObject registerBtn;
    [SerializeField]
    GameObject backToLoginBtn;
    [SerializeField]
    GameObject backToTitleBtn;
    [SerializeField]
    GameObject facebookBtn;

    [SerializeField]
    InputField emailInput;
    [SerializeField]
    InputField nameInput;
    [SerializeField]
    InputField passInput;
    [SerializeField]
    InputField monthInput;
    [SerializeField]
    InputField dayInput;
    [SerializeField]
    InputField yearInput;
    [SerializeField]
    RegisterServer registerScript;

    [SerializeField]
    Text alertText;
    #endregion

    bool inRegisterScene = false;

    void Awake()
    {
        // Only the first instance registers itself, so an instance the Instance getter already
        // cached is kept.
        if (instance == null)
            instance = this;
        // The Facebook button follows the global flag when the scene starts. PressNewUser hides
        // it, and PressBackToLogin applies this same rule again.
        if (Globals.Instance.facebookEnabled)
        {
            facebookBtn.SetActive(true);
        }
        else
        {
            facebookBtn.SetActive(false);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Tab acts only when some UI object has focus. The focused object is matched by its
        // GameObject name, so each input needs a distinct name for the cycle to work.
        if (Input.GetKeyDown(KeyCode.Tab) && EventSystem.current.currentSelectedGameObject != null)
        {
            // The register form moves focus from email to name, password, month, day and year,
            // then back to email.
            if (inRegisterScene)
            {
                if (EventSystem.current.currentSelectedGameObject.name == emailInput.name)
                    EventSystem.current.SetSelectedGameObject(nameInput.gameObject);
                else if (EventSystem.current.currentSelectedGameObject.name == nameInput.name)
                    EventSystem.current.SetSelectedGameObject(passInput.gameObject);
                else if (EventSystem.current.currentSelectedGameObject.name == passInput.name)
                    EventSystem.current.SetSelectedGameObject(monthInput.gameObject);
                else if (EventSystem.current.currentSelectedGameObject.name == monthInput.name)
                    EventSystem.current.SetSelectedGameObject(dayInput.gameObject);
                else if (EventSystem.current.currentSelectedGameObject.name == dayInput.name)
                    EventSystem.current.SetSelectedGameObject(yearInput.gameObject);
                else if (EventSystem.current.currentSelectedGameObject.name == yearInput.name)
                    EventSystem.current.SetSelectedGameObject(emailInput.gameObject);
            }
            else
            {
                // The login form only switches between the name and password fields, because the
                // other inputs are hidden in this mode.
                if (EventSystem.current.currentSelectedGameObject.name == nameInput.name)
                    EventSystem.current.SetSelectedGameObject(passInput.gameObject);
                else if (EventSystem.current.currentSelectedGameObject.name == passInput.name)
                    EventSystem.current.SetSelectedGameObject(nameInput.gameObject);
            }
        }
        else if (Input.GetKeyDown(KeyCode.Return))
        {
            // Return submits whichever form is showing, just as its button would.
            if (inRegisterScene)
                PressRegister();
            else
                PressLogin();
        }
    }
    public void PressFaceBookLogin()
    {
        if (Globals.Instance.facebookEnabled)
        {
            // The connect request comes before the Facebook login call, in the same order
            // PressLogin uses.
            ChatServerController.Instance.ConnectToServer();
            FBHandler.Instance.Login(true);
        }
    }
    public void PressLogin()
    {
        // The connection is requested before SendLogin. The fields are sent exactly as typed, and
        // this path checks no lengths.
        ChatServerController.Instance.ConnectToServer();
        String username = nameInput.text;
        String password = passInput.text;
        ChatServerController.Instance.SendLogin(username, password);
    }

    public void PressRegister()
    {
        //register input validation
        String newEmail = emailInput.text;

        // The checks run in a fixed order and only the first failure is reported. For example, a
        // bad email together with a 2-character name shows only the email message.
        bool emailValid = registerScript.ValidEmailFormat(newEmail);
        if (emailValid)
        {
            bool usernameValid = ValidateUsernameFormat();
            if (usernameValid)
            {
                bool passwordValid = ValidatePasswordFormat();
                if (passwordValid)
                {
                    bool birthdayValid = ValidateBirthdayFormat();
                    if (birthdayValid)
                    {
                        // The birthday is sent as month-day-year joined by dashes, exactly as
                        // typed, for example "3-7-1990". An opted-out birthday becomes "--".
                        String newBirthday = monthInput.text + "-" + dayInput.text + "-" + yearInput.text;
                       
                        // This path always passes an empty last argument.
                        registerScript.Register(nameInput.text, passInput.text, newEmail, newBirthday, string.Empty);
                    }
                    else
                    {
                        DisplayErrorMessage("Please enter a valid birth date or leave the mm-dd-yyyy fields blank to opt out");
                    }
                }
                else
                {
                    DisplayErrorMessage("Please enter a password that is atleast 4 characters long");
                }
            }
            else
            {
                DisplayErrorMessage("Please enter a username that is atleast 3 characters long");
            }
        }
        else
        {
            DisplayErrorMessage("Please enter a valid email that is at least 8 characters long.");
        }
    }

    public void PressNewUser()
    {
        // Setting this flag switches the Tab and Return handling in Update over to the register
        // form.
        inRegisterScene = true;

        emailTitle.SetActive(true);
        emailInput.gameObject.SetActive(true);
        birthdayTitle.SetActive(true);
        monthInput.gameObject.SetActive(true);
        dayInput.gameObject.SetActive(true);
        yearInput.gameObject.SetActive(true);


        // Every input is cleared, including a name and password already typed on the login form.
        emailInput.text = string.Empty;
        nameInput.text = string.Empty;
        passInput.text = string.Empty;
        monthInput.text = string.Empty;
        dayInput.text = string.Empty;
        yearInput.text = string.Empty;

        registerBtn.SetActive(true);
        backToLoginBtn.SetActive(true);
        newUserBtn.SetActive(false);
        loginBtn.SetActive(false);
        backToTitleBtn.SetActive(false);

        // The Facebook button stays hidden while registering, whatever the global flag says.
        facebookBtn.SetActive(false);
    }

    /// <summary>
    /// Undoes PressNewUser: it clears every field, hides the register-only controls, and brings
    /// back the login buttons.
    /// </summary>
    public void PressBackToLogin()
    {
        inRegisterScene = false;
        emailInput.text = string.Empty;
        nameInput.text = string.Empty;
        passInput.text = string.Empty;
        monthInput.text = string.Empty;
        dayInput.text = string.Empty;
        yearInput.text = string.Empty;


        emailTitle.SetActive(false);
        emailInput.gameObject.SetActive(false);
        birthdayTitle.SetActive(false);
        monthInput.gameObject.SetActive(false);
        dayInput.gameObject.SetActive(false);
        yearInput.gameObject.SetActive(false);
        registerBtn.SetActive(false);
        backToLoginBtn.SetActive(false);
        newUserBtn.SetActive(true);
        loginBtn.SetActive(true);
        backToTitleBtn.SetActive(true);
        if (Globals.Instance.facebookEnabled)
        {
            facebookBtn.SetActive(true);
        }
        else
        {
            facebookBtn.SetActive(false);
        }
    }

    public void PressBackToTitle()
    {
        // Leaves through the global scene changer for the scene named "Title Scene".
        Globals.Instance.ChangeScene("Title Scene", true);
    }

    public void DisplayErrorMessage(String msg)
    {
        // The popup root is the alert text's grandparent, so this depends on that hierarchy.
        // ClickAlertOk hides the same object.
        alertText.transform.parent.parent.gameObject.SetActive(true);
        alertText.text = msg;
        // The alert sound plays every time a message is shown, even if the popup is already open.
        SoundHandler.Instance.PlaySound(SoundHandler.SoundTypes.ALERT);
    }

    public void ClickAlertOk()
    {
        alertText.transform.parent.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns true when all three birthday fields are empty, which counts as opting out. It also
    /// returns true when all three parse as integers that pass the range checks below.
    /// </summary>
    bool ValidateBirthdayFormat()
    {
        //birthday opt out
        if (monthInput.text == string.Empty && dayInput.text == string.Empty && yearInput.text == string.Empty)
        {
            return true;
        }

        int month;
        // A blank or non-numeric field fails as soon as any other field is filled. For example,
        // month "3", day "" and year "1990" is rejected.
        if (!int.TryParse(monthInput.text, out month))
        {
            return false;
        }

        int day;
        if (!int.TryParse(dayInput.text, out day))
        {
            return false;
        }

        int year;
        if (!int.TryParse(yearInput.text, out year))
        {
            return false;
        }

        if (month < 1 || month > 12)
        {
            return false;
        }

        // February is capped at 28 before the general 1 to 31 day check. The year only needs to be
        // 1900 or later, with no upper limit. For example, 2-29-2000 fails and 12-31-1990 passes.
        if (month == 2 && day > 28)
        {
            return false;
        }

        if (day < 1 || day > 31)
        {
            return false;
        }

        if (year < 1900)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Any name of 3 or more characters passes; no other rule is applied.
    /// </summary>
    bool ValidateUsernameFormat()
    {
        String username = nameInput.text;
        if (username.Length < 3)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// Any password of 4 or more characters passes; content is not checked.
    /// </summary>
    bool ValidatePasswordFormat()
    {
        String password = passInput.text;
        if (password.Length < 4)
        {
            return false;
        }
        return true;
    }
}
