/*
 * Checks the input layer: keys and on-screen buttons turning into ControlButtonPressed and
 * ControlButtonReleased messages, the hero's walk and jump under the keys, and the boxes and mouse
 * grabber of the collision test scene. Listen records each message in _events as + or - followed
 * by the button, so a test compares the whole sequence in order. Box builds a trigger square
 * carrying a BoxTest2, and the collision tests share it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class ControlTests : GameTest
{
    /// <summary>
    /// Messages in their order of arrival. xUnit creates a new instance for each test, so every
    /// test starts with an empty list.
    /// </summary>
    private readonly List<string> _events = new List<string>();

    private void Listen()
    {
        Messenger.AddListener<ControlButtonType>(EventID.ControlButtonPressed, type => _events.Add("+" + type));
        Messenger.AddListener<ControlButtonType>(EventID.ControlButtonReleased, type => _events.Add("-" + type));
    }

    [Fact]
    public void TheArrowKeysWalkTheHeroAndSpaceMakesHimJump()
    {
        Boot();
        Player player = StageScene.Play();

        Input.PressKey(KeyCode.RightArrow);
        EngineLoop.Run(0.5f);

        Assert.Equal("PlayerWalk", StageScene.State(player));
        // Half a second of RightArrow walks the hero beyond x 1.5.
        Assert.True(player.transform.position.x > 1.5f);

        Input.ReleaseKey(KeyCode.RightArrow);
        Input.PressKey(KeyCode.Space);
        float top = 0;
        // top keeps the highest y seen over 90 frames with Space held. That peak is compared with
        // JumpHeight, rounded to one decimal place.
        for (int i = 0; i < 90; i++)
        {
            EngineLoop.Frame();
            top = Mathf.Max(top, player.transform.position.y);
        }
        Input.ReleaseKey(KeyCode.Space);
        EngineLoop.Run(0.5f);

        Assert.Equal(player.Config.JumpHeight, top, 1);
        Assert.Equal("PlayerStand", StageScene.State(player));
        Assert.True(player.IsGround);
    }

    [Theory]
    [InlineData(KeyCode.A, ControlButtonType.Left)]
    [InlineData(KeyCode.LeftArrow, ControlButtonType.Left)]
    [InlineData(KeyCode.D, ControlButtonType.Right)]
    [InlineData(KeyCode.RightArrow, ControlButtonType.Right)]
    [InlineData(KeyCode.J, ControlButtonType.Attack)]
    [InlineData(KeyCode.Space, ControlButtonType.Jump)]
    [InlineData(KeyCode.Return, ControlButtonType.Skill)]
    public void EachMappedKeyPressesAndReleasesItsControlButton(KeyCode key, ControlButtonType button)
    {
        // Only a KeyInput is created and Boot is not run, so the messages come from the KeyInput
        // alone.
        new GameObject("Keys").AddComponent<KeyInput>();
        Listen();

        Input.PressKey(key);
        // Holding the key for two frames must still give a single press message. The release is
        // seen on the following frame.
        EngineLoop.Frame();
        EngineLoop.Frame();
        Input.ReleaseKey(key);
        EngineLoop.Frame();

        Assert.Equal(new[] { "+" + button, "-" + button }, _events);
    }

    [Fact]
    public void AnOnScreenButtonPressesOnPointerDownAndLetsGoWhenHiddenWhileHeld()
    {
        var go = new GameObject("Jump");
        // The object stays inactive while _type is set, so the button has its type before it is
        // enabled.
        go.SetActive(false);
        ControlButton button = go.AddComponent<ControlButton>();
        SetField(button, "_type", ControlButtonType.Jump);
        go.SetActive(true);
        Listen();

        // Null stands for the pointer event data. Hiding the held button releases it, and the
        // OnPointerUp after it is shown again must add no second -Jump.
        button.OnPointerDown(null);
        go.SetActive(false);
        go.SetActive(true);
        button.OnPointerUp(null);

        Assert.Equal(new[] { "+Jump", "-Jump" }, _events);
    }

    /// <summary>
    /// A trigger square of equal sides with a BoxTest2 attached. Being a trigger, it reports
    /// overlaps without being pushed.
    /// </summary>
    private static BoxCollider2D Box(string name, Vector3 position, float size)
    {
        var go = new GameObject(name);
        go.transform.position = position;
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = new Vector2(size, size);
        go.AddComponent<BoxTest2>();
        return box;
    }

    /// <summary>
    /// The swept unit box stops touching the 2-unit Box at the origin, so it stops 0.5 + 1 = 1.5
    /// from the centre on the axis it meets. From (-4,-2) the path reaches x -1.5 when y is -0.75,
    /// so it stops at (-1.5,-0.75). Pushed ends 0.1 further out on that axis only.
    /// </summary>
    [Theory]
    [InlineData(-4, 0, -1.5f, 0, Direction.Right, -1.6f, 0)]
    [InlineData(4, 0, 1.5f, 0, Direction.Left, 1.6f, 0)]
    [InlineData(0, -4, 0, -1.5f, Direction.Up, 0, -1.6f)]
    [InlineData(0, 4, 0, 1.5f, Direction.Down, 0, 1.6f)]
    [InlineData(-4, -2, -1.5f, -0.75f, Direction.Right, -1.6f, 0)]
    [InlineData(-2, -4, -0.75f, -1.5f, Direction.Up, 0, -1.6f)]
    public void TheCollisionTestStopsTheSweptBoxAtTheSideItMeets(float fromX, float fromY, float stopX, float stopY, Direction side, float pushedX, float pushedY)
    {
        var scene = new GameObject("TestCollision");
        // The scene is kept inactive while its five boxes are assigned, so TestCollision starts
        // with all of them in place.
        scene.SetActive(false);
        TestCollision test = scene.AddComponent<TestCollision>();
        BoxCollider2D stop = Box("Stop", Vector3.zero, 1);
        BoxCollider2D pushed = Box("Pushed", Vector3.zero, 1);
        SetField(test, "_box", Box("Box", Vector3.zero, 2));
        SetField(test, "_box1", Box("From", new Vector3(fromX, fromY, 0), 1));
        SetField(test, "_box2", Box("To", Vector3.zero, 1));
        SetField(test, "_box3", stop);
        SetField(test, "_box4", pushed);
        scene.SetActive(true);

        EngineLoop.Frame();

        Assert.Equal(side, Get<Direction>(test, "_direction"));
        Assert.Equal(new Vector3(stopX, stopY, 0), stop.transform.position);
        Assert.Equal(new Vector3(pushedX, pushedY, 0), pushed.transform.position);
    }

    [Fact]
    public void ABoxOfTheCollisionTestTurnsItsBorderToTheOppositeColourWhileAnotherOverlapsIt()
    {
        BoxCollider2D box = Box("Box", Vector3.zero, 2);
        BoxCollider2D other = Box("Other", new Vector3(5, 0, 0), 1);
        BoxTest2 test = box.GetComponent<BoxTest2>();
        EngineLoop.Run(0.1f);

        // Other moves from 5, out of reach, to 1, where it overlaps the 2-unit box. The border
        // reads (1,1,0) during the overlap, with alpha not compared, and is blue again once other
        // has left.
        other.transform.position = new Vector3(1, 0, 0);
        EngineLoop.Run(0.1f);
        Color hit = Get<Color>(test, "_borderColor");

        other.transform.position = new Vector3(5, 0, 0);
        EngineLoop.Run(0.1f);

        Assert.Equal(new[] { 1f, 1f, 0f }, new[] { hit.r, hit.g, hit.b });
        Assert.Equal(Color.blue, Get<Color>(test, "_borderColor"));
    }

    [Fact]
    public void ABoxOfTheCollisionTestIsMarkedWhileAnotherStaysOverlappingIt()
    {
        BoxTest2 test = Box("Box", Vector3.zero, 2).GetComponent<BoxTest2>();
        BoxCollider2D other = Box("Other", new Vector3(1, 0, 0), 1);
        EngineLoop.Run(0.1f);
        // Read while the boxes overlap; it is checked again after other has moved 5 away.
        bool marked = Get<bool>(test, "_isStaying");

        other.transform.position = new Vector3(5, 0, 0);
        EngineLoop.Run(0.1f);

        Assert.True(marked);
        Assert.False(Get<bool>(test, "_isStaying"));
    }

    [Fact]
    public void TheGrabberDragsTheTriggerUnderTheMouseUntilTheButtonIsReleased()
    {
        // The camera is needed to map the mouse's screen position into the world.
        new GameObject("Camera").AddComponent<Camera>();
        BoxCollider2D box = Box("Box", Vector3.zero, 1);
        new GameObject("Grabber").AddComponent<Grabber>();

        // Dragging 108 pixels right, from 960 to 1068, moves the box one unit. The move to 1176
        // after the release is not followed, so x stays at 1.
        Input.MoveMouse(new Vector3(960, 540, 0));
        Input.PressKey(KeyCode.Mouse0);
        EngineLoop.Frame();
        Input.MoveMouse(new Vector3(1068, 540, 0));
        EngineLoop.Frame();
        Input.ReleaseKey(KeyCode.Mouse0);
        Input.MoveMouse(new Vector3(1176, 540, 0));
        EngineLoop.Frame();
        EngineLoop.Frame();

        Assert.Equal(1f, box.transform.position.x, 3);
        Assert.Equal(0f, box.transform.position.y, 3);
    }
}
