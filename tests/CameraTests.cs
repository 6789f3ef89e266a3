/*
 * Checks how the level's ScrollingCamera2D follows the player and how a follow camera, a pan
 * trigger and background scripts respond to camera movement. The constructor sets a dead zone of
 * (2, 1) and normal and switch damping before two frames run, and each test then drives the player
 * with input axes and steps time. ScrollingCamera2D results are read from the camera's own
 * transform and Camera component, follower and background results from their transforms, and the
 * GameManager instance supplies the magnitude that changes the zoom.
 */
using UnityEngine;
using UnityEngine.Audio;
using Xunit;
using static Program;

public class CameraTests : Play
{
    readonly PlayerC player;
    readonly ScrollingCamera2D cam;

    public CameraTests()
    {
        Managers();
        player = DuoLevel();
        cam = GameObject.Find("Main Camera").GetComponent<ScrollingCamera2D>();
        cam.DeadZone = new Vector2(2, 1);
        cam.normalDamping = 0.1f;
        cam.switchDamping = 0.3f;
        Host.Frame(2);
    }

    [Fact]
    public void TheScrollingCameraFollowsTurnsPeeksZoomsShakesRecentresAndStaysStillWhenStatic()
    {
        Host.SetAxis("Horizontal", 1);
        Seconds(1);
        Host.SetAxis("Horizontal", 0);
        Seconds(1.5f);
        // After walking right and stopping, the camera settles two units ahead of the player, the
        // DeadZone x, within one decimal place.
        Assert.Equal(player.transform.position.x + 2, cam.transform.position.x, 1);
        // Three frames of left input are enough to turn the player, and three seconds later the
        // camera sits two units behind.
        Host.SetAxis("Horizontal", -1);
        Host.Frame(3);
        Host.SetAxis("Horizontal", 0);
        Seconds(3);
        Assert.Equal(player.transform.position.x - 2, cam.transform.position.x, 1);
        // The CameraHorizontal axis peeks ahead in the direction held, back to player x plus 2.
        Host.SetAxis("CameraHorizontal", 1);
        Seconds(1);
        Assert.Equal(player.transform.position.x + 2, cam.transform.position.x, 1);
        Host.SetAxis("CameraHorizontal", 0);
        // A GameManager magnitude of 30 has to widen the orthographic size to 13.5 within two
        // seconds.
        GameManager.instance.magnitude = 30;
        Seconds(2);
        Assert.Equal(13.5f, cam.GetComponent<Camera>().orthographicSize, 1);
        GameManager.instance.magnitude = 0;
        // A 0.5-second shake must be running at once and must be over by 0.6 s.
        cam.StartShake(0.5f, 0.5f);
        Assert.True(cam.shaking);
        Seconds(0.6f);
        Assert.False(cam.shaking);
        cam.CenterOnTarget();
        Assert.Equal(player.transform.position.x, cam.transform.position.x);
        // With staticCamera set, the camera keeps its exact position even after the player has
        // walked more than three units past it.
        cam.staticCamera = true;
        Vector3 still = cam.transform.position;
        Host.SetAxis("Horizontal", 1);
        Seconds(1);
        Assert.Equal(still, cam.transform.position);
        Assert.True(player.transform.position.x > still.x + 3);
    }

    [Fact]
    public void AFollowCameraTrailsTheArmadilloAndAPointPansTheCameraAway()
    {
        // With damping 0.1 and yOffset 2, the follower must reach x 0 and y 2.5, which is a target
        // at y 0.5 raised by the offset.
        GameObject follower = Make("FollowCamera", -5, 5, "Untagged", 0, typeof(CameraFollow));
        follower.GetComponent<CameraFollow>().damping = 0.1f;
        follower.GetComponent<CameraFollow>().yOffset = 2;
        // Trigger at x 4, 3 tall, that should pan toward (20, 10, -10) at speed 20.
        Make("Pan", 4, 1, "Untagged", 0, typeof(MoveCameraToPoint)).Box<BoxCollider2D>(1, 3, true).GetComponent<MoveCameraToPoint>().Set("point", new Vector3(20, 10, -10)).Set("speed", 20f);
        Seconds(1);
        Assert.Equal(0, follower.transform.position.x, 1);
        Assert.Equal(2.5f, follower.transform.position.y, 1);
        Host.SetAxis("Horizontal", 1);
        // Walking into the trigger must disable the scrolling camera within two seconds. The
        // camera then has to arrive exactly at the point while the follower keeps the player's x.
        Assert.True(Until(() => !cam.enabled, 2));
        Host.SetAxis("Horizontal", 0);
        Assert.True(Until(() => cam.transform.position == new Vector3(20, 10, -10), 2));
        Assert.Equal(player.transform.position.x, follower.transform.position.x, 1);
    }

    [Fact]
    public void BackgroundsMoveAgainstTheCameraLoopAndTakeTheirSortingLayer()
    {
        Transform far = Make("Far", 0, 0).transform, near = Make("Near", 0, 0).transform, front = Make("Front", 0, 0, "Untagged", 0, typeof(SpriteRenderer)).transform;
        // far and front share z -2, which gives the two parallax scripts the same depth to work
        // from.
        far.position = new Vector3(0, 0, -2);
        front.position = new Vector3(0, 0, -2);
        Make("Parallax", 0, 0, "Untagged", 0, typeof(Parallaxing)).GetComponent<Parallaxing>().backgrounds = new[] { far };
        Make("Foreground", 0, 0, "Untagged", 0, typeof(ParallaxingForeground)).GetComponent<ParallaxingForeground>().backgrounds = new[] { front };
        GameObject clouds = Make("Clouds", 0, 10, "Untagged", 0, typeof(SpriteRenderer), typeof(LoopingBackground));
        clouds.transform.localScale = new Vector3(12, 3, 1);
        LoopingBackground loop = clouds.GetComponent<LoopingBackground>();
        loop.translation = new Vector3(-1, 0);
        loop.speed = 10;
        loop.target = near;
        Make("Sign", 0, 0, "Untagged", 0, typeof(SpriteRenderer), typeof(SortingLayerText)).GetComponent<SortingLayerText>().sortingLayerOrder = 4;
        Host.Frame();
        cam.staticCamera = true;
        // The static camera is moved one unit right by hand. One frame later the background must
        // have shifted left and the foreground right.
        cam.transform.position += new Vector3(1, 0);
        Host.Frame();
        Assert.True(far.position.x < 0 && front.position.x > 0);
        // sortingLayerOrder 4 on the sign must end up as its renderer's sortingLayerID.
        Assert.Equal(4, GameObject.Find("Sign").GetComponent<Renderer>().sortingLayerID);
        // The clouds start at (0, 10) with translation (-1, 0) and speed 10. After their first
        // move they must be at y 7 exactly, with x between 5 and 5.5.
        Assert.True(Until(() => clouds.transform.position.y < 10, 3));
        Assert.Equal(7, clouds.transform.position.y);
        Assert.InRange(clouds.transform.position.x, 5, 5.5f);
    }
}
