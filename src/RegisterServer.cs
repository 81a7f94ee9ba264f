using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

/// <summary>
/// The register web service of the Login Scene, also asked from the lobby to check an e-mail.
/// </summary>
public class RegisterServer : MonoBehaviour
{
    /// <summary>
    /// The shortest e-mail that the message shown on a bad one allows.
    /// </summary>
    private const int MINEMAILLENGTH = 8;

    private static RegisterServer instance;

    public static RegisterServer Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject obj = GameObject.Find("RegisterServer");
                if (!obj)
                {
                    obj = new GameObject("RegisterServer");
                    instance = obj.AddComponent<RegisterServer>();
                }
                else
                {
                    instance = obj.GetComponent<RegisterServer>();
                }
            }
            return instance;
        }
        private set { }
    }

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// At least 8 characters, with one '@' between a name and a dotted domain.
    /// </summary>
    public bool ValidEmailFormat(string email)
    {
        return email.Length >= MINEMAILLENGTH && Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$");
    }

    public void Register(string name, string pass, string email, string birthday, string referrer)
    {
        Globals globals = Globals.Instance;
        string url = globals.webUrl + "register?name=" + globals.ConvertStringToURL(name) + "&pass=" + globals.ConvertStringToURL(pass)
            + "&email=" + globals.ConvertStringToURL(email) + "&birthday=" + globals.ConvertStringToURL(birthday) + "&ref=" + globals.ConvertStringToURL(referrer);
        StartCoroutine(SendRegister(new WWW(url)));
    }

    /// <summary>
    /// The service answers with one row: the account was made, or the reason it was not.
    /// </summary>
    IEnumerator SendRegister(WWW www)
    {
        yield return www;
        if (!string.IsNullOrEmpty(www.error) || www.text == string.Empty)
        {
            LoginSceneHandler.Instance.DisplayErrorMessage("Failed to reach the register service. Please try again later.");
            yield break;
        }
        Dictionary<string, object> answer = ChatServerController.ReadMessage(www.text.Split('\n')[0]);
        if (ChatServerController.Text(answer, "result") == "ok")
        {
            LoginSceneHandler.Instance.DisplayErrorMessage("Your account has been created. You can log in now.");
        }
        else
        {
            LoginSceneHandler.Instance.DisplayErrorMessage(ChatServerController.Text(answer, "msg"));
        }
    }
}
