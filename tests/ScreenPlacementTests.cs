/*
 * Sizes an object by fractions of the main camera's view and pins it to screen corners, turning
 * pixel offsets into world units.
 */
using UnityEngine;
using Xunit;

public class ScreenPlacementTests
{
    [Fact]
    public void ObjectIsPlacedAndScaledAtAScreenPositionThroughTheMainCamera()
    {
        Start.TitleScene();
        GameObject target = new GameObject("Banner");
        target.AddComponent<MeshRenderer>();

        // The orthographic main camera of size 5 on a 1280x720 screen sees 17.78 x 10 units.
        target.transform.ScaleByScreenPct(new Vector2(0.5f, 0.2f));
        target.ScreenPlacement(ScreenPosition.UpperLeft);

        Assert.Equal(8.889f, target.transform.localScale.x, 2);
        Assert.Equal(2f, target.transform.localScale.y, 2);
        // Placement puts the position itself on the corner: x is minus half of 17.78 and y is half
        // of 10, whatever the scale.
        Assert.Equal(-8.889f, target.transform.position.x, 2);
        Assert.Equal(5f, target.transform.position.y, 2);

        // Offsets are pixels pulled inward: 128/1280 of 17.78 is 1.778 units, and 72/720 of 10 is
        // 1 unit.
        target.ScreenPlacement(ScreenPosition.LowerRight, new Vector2(128, 72));
        Assert.Equal(8.889f - 1.778f, target.transform.position.x, 2);
        Assert.Equal(-5f + 1f, target.transform.position.y, 2);
    }
}
