/*
 * Declares delegate types for callbacks taking a result, nothing, or a visibility flag.
 */
namespace Facebook
{
    public delegate void FacebookDelegate (FBResult result);
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    
}
