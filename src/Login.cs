/*
 * Builds the login request: the caller's client details are placed in one message object, the two
 * timestamps are nested under message.time as in KeepAlive, and the whole is serialized by
 * JsonHandler.Instance. The only value changed before sending is the language, which
 * GetLangAbbreviation turns into a short code; every other argument is stored as passed, with
 * runtime kept as an integer.
 */
using System;
using System.Collections.Generic;

public class Login
{
    public Login()
    {
    }
    /// <summary>
    /// The parameter order differs from the key order in the message, so callers must match
    /// arguments by position with care; each argument maps to one key, such as screenRes to screen
    /// and operatingSystem to os.
    /// </summary>
    public string CreatePacket(string language, int runTime, String cpu, String password, string time, string utime, string version, string username, string screenRes, string operatingSystem)
    {

        Dictionary<string, object> messageJson = new Dictionary<string, object>();
        Dictionary<string, object> messageContentsJson = new Dictionary<string, object>();
        Dictionary<string, object> timeJson = new Dictionary<string, object>();

        // A null language throws a NullReferenceException inside GetLangAbbreviation before the
        // packet is built, because the lookup calls ToLower on it.
        messageContentsJson.Add("lang", GetLangAbbreviation(language));
        messageContentsJson.Add("runtime", runTime);
        messageContentsJson.Add("cpu", cpu);
        messageContentsJson.Add("passw", password);

        timeJson.Add("utime", utime);
        timeJson.Add("time", time);
        messageContentsJson.Add("time", timeJson);

        messageContentsJson.Add("version", version);
        messageContentsJson.Add("username", username);
        messageContentsJson.Add("screen", screenRes);
        messageContentsJson.Add("os", operatingSystem);

        messageJson.Add("message", messageContentsJson);
        messageJson.Add("type", "login");

        return JsonHandler.Instance.CreateJsonData(messageJson);
    }

    /**
         * Gets a language string and returns an abbreviation
         * @param  {String} lang The full language name, lowercase
         * @return {String}      Abbreviated language, the given name if there is none, or unknown
         */
    private string GetLangAbbreviation(string lang)
    {
        // An empty string marks entries that have no code, so the check after the switch can
        // return the caller's original text instead.
        string langAbbreviation = string.Empty;

        // Matching is done on a lowercased copy, so English, ENGLISH and english all give en.
        switch (lang.ToLower())
        {
            case "afrikaans":
                langAbbreviation = "af";
                break;
            case "arabic":
                langAbbreviation = "ar";
                break;
            case "basque":
                langAbbreviation = "eu";
                break;
            case "belarusian":
                // belarusian has no code here, so the fallback returns the argument exactly as
                // passed, e.g. Belarusian stays Belarusian, not lowercased.
                langAbbreviation = string.Empty;
                break;
            case "bulgarian":
                langAbbreviation = "bg";
                break;
            case "catalan":
                langAbbreviation = "ca";
                break;
            case "chinese":
                langAbbreviation = "zh";
                break;
            case "czech":
                langAbbreviation = "cs";
                break;
            case "danish":
                langAbbreviation = "da";
                break;
            case "dutch":
                langAbbreviation = "nl";
                break;
            case "english":
                langAbbreviation = "en";
                break;
            case "estonian":
                langAbbreviation = "et";
                break;
            case "faroese":
                langAbbreviation = "fo";
                break;
            case "finnish":
                langAbbreviation = "fi";
                break;
            case "french":
                langAbbreviation = "fr";
                break;
            case "german":
                langAbbreviation = "de";
                break;
            case "greek":
                langAbbreviation = "el";
                break;
            case "hebrew":
                // hebrew and indonesian send iw and in, the older ISO 639 codes, rather than he
                // and id.
                langAbbreviation = "iw";
                break;
            case "icelandic":
                langAbbreviation = "is";
                break;
            case "indonesian":
                langAbbreviation = "in";
                break;
            case "italian":
                langAbbreviation = "it";
                break;
            case "japanese":
                langAbbreviation = "ja";
                break;
            case "korean":
                langAbbreviation = "ko";
                break;
            case "latvian":
                langAbbreviation = "lv";
                break;
            case "lithuanian":
                langAbbreviation = "lt";
                break;
            case "norwegian":
                langAbbreviation = "no";
                break;
            case "polish":
                langAbbreviation = "pl";
                break;
            case "portuguese":
                langAbbreviation = "pt";
                break;
            case "romanian":
                langAbbreviation = "ro";
                break;
            case "russian":
                langAbbreviation = "ru";
                break;
            case "serbocroatian":
                langAbbreviation = "sh";
                break;
            case "slovak":
                langAbbreviation = "sk";
                break;
            case "slovenian":
                langAbbreviation = "sl";
                break;
            case "spanish":
                langAbbreviation = "es";
                break;
            case "swedish":
                langAbbreviation = "sv";
                break;
            case "thai":
                langAbbreviation = "th";
                break;
            case "turkish":
                langAbbreviation = "tr";
                break;
            case "ukrainian":
                langAbbreviation = "uk";
                break;
            case "vietnamese":
                langAbbreviation = "vi";
                break;
            // The two Chinese variants also have no code and fall back to the given text, while
            // plain chinese maps to zh.
            case "chinesesimplified":
                langAbbreviation = string.Empty;
                break;
            case "chinesetraditional":
                langAbbreviation = string.Empty;
                break;
            case "hungarian":
                langAbbreviation = "hu";
                break;
            // An explicit unknown and any unlisted name both give unknown, e.g. klingon returns
            // unknown, so unrecognized input never reaches the fallback.
            case "unknown":
                langAbbreviation = "unknown";
                break;
            default:
                langAbbreviation = "unknown";
                break;
        }

        // Only entries set to empty reach this branch; it returns lang with its original casing,
        // not the lowercased switch key.
        if (langAbbreviation == string.Empty)
        {
            return lang;
        }

        return langAbbreviation;
    }
}
