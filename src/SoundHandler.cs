using UnityEngine;
using System.Collections;

/// <summary>
/// Plays the game's sounds, one clip per SoundTypes value, and is kept across scene loads like
/// ConnectMessageHandler. Nothing plays while Globals.SoundOn is false.
/// </summary>
public class SoundHandler : MonoBehaviour
{
    public enum SoundTypes
    {
        ALERT,
        CANGOSTAGE2,
        CELEBRATION,
        DRUMROLL,
        EARNMONEY,
        HITANOTHERPLAYER1,
        MARKERLANDSEMPTY,
        STARTGAME,
        STARTTURN,
        YOUWIN,
        YOUWINPOT
    }

    /// <summary>
    /// The footsteps end this long after the markers land, and the mailbox hits are this far
    /// apart.
    /// </summary>
    private const float FOOTSTEPSFADETIME = 0.25f;
    private const float MAILBOXHITGAP = 0.2f;

    private static SoundHandler instance;

    private AudioClip[] clips;
    private AudioClip mailboxHitClip;
    private AudioSource effectsSource;
    private AudioSource footStepsSource;

    public static SoundHandler Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject obj = GameObject.Find("SoundHandlerDontDestroy");
                if (!obj)
                {
                    obj = new GameObject("SoundHandler");
                    instance = obj.AddComponent<SoundHandler>();
                }
                else
                {
                    instance = obj.GetComponent<SoundHandler>();
                }
            }
            return instance;
        }
        private set { }
    }

    void Awake()
    {
        if (instance == null)
        {
            DontDestroyOnLoad(this);
            instance = this;
            gameObject.name += "DontDestroy";
        }
        else if (GameObject.Find("SoundHandlerDontDestroy") != null && gameObject.name == "SoundHandler")
        {
            // a persistent "SoundHandlerDontDestroy" already exists, so the scene's copy goes
            DestroyImmediate(gameObject);
            return;
        }

        // One clip per sound type, found by the type's name.
        string[] names = System.Enum.GetNames(typeof(SoundTypes));
        clips = new AudioClip[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            clips[i] = Resources.Load<AudioClip>("Sounds/" + names[i]);
        }
        mailboxHitClip = Resources.Load<AudioClip>("Sounds/MAILBOXHIT");
        footStepsSource = gameObject.AddComponent<AudioSource>();
        footStepsSource.clip = Resources.Load<AudioClip>("Sounds/FOOTSTEPS");
        footStepsSource.loop = true;
        effectsSource = gameObject.AddComponent<AudioSource>();
    }

    public void PlaySound(SoundTypes type)
    {
        if (Globals.Instance.SoundOn)
        {
            effectsSource.PlayOneShot(clips[(int)type]);
        }
    }

    /// <summary>
    /// The steps loop while markers move, until StopFootSteps ends them.
    /// </summary>
    public void PlayFootSteps()
    {
        if (Globals.Instance.SoundOn && !footStepsSource.isPlaying)
        {
            footStepsSource.Play();
        }
    }

    public IEnumerator StopFootSteps()
    {
        yield return new WaitForSeconds(FOOTSTEPSFADETIME);
        footStepsSource.Stop();
    }

    public void PlayMailboxHitSound(int times)
    {
        if (Globals.Instance.SoundOn)
        {
            StartCoroutine(PlayMailboxHits(times));
        }
    }

    IEnumerator PlayMailboxHits(int times)
    {
        for (int i = 0; i < times; i++)
        {
            effectsSource.PlayOneShot(mailboxHitClip);
            yield return new WaitForSeconds(MAILBOXHITGAP);
        }
    }
}
