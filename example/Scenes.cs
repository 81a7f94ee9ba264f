/*
 * Builds the objects of each scene. Register gives EngineLoop one builder per scene name, and each
 * builder makes one GameObject per handler, named as the scene names it, with that handler added.
 * Program calls Register once before it loads "Title Scene", so every scene is registered before
 * the first load. GameObject.Find and the click and type commands then find these handlers by
 * their object names.
 */
using UnityEngine;

/// <summary>
/// What each scene holds: its handler objects, found by name as the scenes name them. The board of
/// "Game Scene" and "Tutorial Scene" is scene data, which is not written.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        EngineLoop.RegisterScene("Title Scene", () =>
        {
            // FBHandler is made first so that the Globals object made next can have its fbHandler
            // field set to it.
            FBHandler fb = Add<FBHandler>("FBHandler");
            Add<Globals>("Globals").fbHandler = fb;
            Add<ConnectMessageHandler>("ConnectMessageHandler");
            Add<FriendRequestHandler>("FriendRequestHandler");
            Add<SoundHandler>("SoundHandler");
            Add<TitleSceneHandler>("TitleSceneHandler");
        });
        EngineLoop.RegisterScene("Credits", () => Add<CreditsHandler>("CreditsHandler"));
        EngineLoop.RegisterScene("Login Scene", () => Add<LoginSceneHandler>("LoginSceneHandler"));
        EngineLoop.RegisterScene("Lobby2", () =>
        {
            Add<LobbyHandler2>("LobbyHandler2");
            Add<LobbyHandler>("LobbyHandler");
        });
        EngineLoop.RegisterScene("Challenge Scene", () => Add<ChallengeSceneHandler>("ChallengeSceneHandler"));
        EngineLoop.RegisterScene("Ranking Scene", () => Add<RankingSceneHandler>("RankingSceneHandler"));
        EngineLoop.RegisterScene("PrizeWheel Scene", () =>
        {
            Add<WheelHandler>("WheelHandler");
            // WheelCollisionHandler goes on an object named "Arrow", not on one named after its
            // type, so the click command must name "Arrow".
            Add<WheelCollisionHandler>("Arrow");
        });
        EngineLoop.RegisterScene("Game Scene", () =>
        {
            // The GameHandler object also gets a SwitchView component. Add returns the component,
            // and its gameObject gives access to the object that holds it.
            Add<GameHandler>("GameHandler").gameObject.AddComponent<SwitchView>();
        });
        EngineLoop.RegisterScene("Tutorial Scene", () =>
        {
            Add<TutorialHandler>("TutorialHandler").gameObject.AddComponent<SwitchView>();
        });
        EngineLoop.RegisterScene("Gameover Scene", () => Add<GameoverHandler>("GameoverHandler"));
    }

    /// <summary>
    /// Makes a new GameObject with the given name, adds a T to it and returns that component.
    /// </summary>
    static T Add<T>(string name) where T : Component
    {
        return new GameObject(name).AddComponent<T>();
    }
}
