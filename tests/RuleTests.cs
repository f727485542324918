/*
 * Unit tests for rule classes run inside the test process, with no screen or input device. Touch
 * tests replace the static Input.touches with hand-made fingers and reset it to an empty array at
 * the end, so later tests see no fingers. The other tests cover a block timer checked at given
 * times, a carousel of GUI icons, role use counts in SAVEDATA, filling text placeholders and
 * wrapping a caption into pages. Each test builds its own objects.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class RuleTests
{
    /// <summary>
    /// Coordinates are written with y counted down from the top, and each one is flipped against
    /// Screen.height before it is stored. The array element is changed in place, so the caller's
    /// touches are changed too.
    /// </summary>
    static void Fingers(params UnityEngine.Touch[] touches)
    {
        for (int i = 0; i < touches.Length; i++)
            touches[i].position.y = Screen.height - touches[i].position.y;
        Input.touches = touches;
    }

    static UnityEngine.Touch Finger(int id, TouchPhase phase, float x, float y)
    {
        return new UnityEngine.Touch { fingerId = id, phase = phase, position = new Vector2(x, y) };
    }

    /// <summary>
    /// Button 0 covers x 0 to 100 and button 1 covers x 200 to 300, both from y 0 to 100.
    /// </summary>
    static ButtonTouch TwoButtons()
    {
        ButtonTouch touch = new ButtonTouch();
        touch.touchRect = MyTouchRect.ConverRect(new Rect[] { new Rect(0, 0, 100, 100), new Rect(200, 0, 100, 100) });
        return touch;
    }

    /// <summary>
    /// Only button 1 is switched on, so a finger in button 0 at (50,50) leaves the state none. In
    /// the expected values, the move (10,10) is 260,60 minus 250,50, and GetMove (-200,0) is the
    /// release at 50,50 minus the press at 250,50.
    /// </summary>
    [Fact]
    public void ATouchCountsOnlyInAnEnabledRectAndItsReleaseElsewhereIsAnotherUp()
    {
        ButtonTouch touch = TwoButtons();
        touch.Switch(1, true);
        Fingers(Finger(0, TouchPhase.Began, 50, 50));
        touch.Check();
        Assert.Equal(TOUCHSTATE.none, touch.touchState);

        Fingers(Finger(0, TouchPhase.Began, 250, 50));
        touch.Check();
        Assert.Equal(TOUCHSTATE.down, touch.touchState);
        Assert.Equal(1, touch.touchIndex);
        Fingers(Finger(0, TouchPhase.Moved, 260, 60));
        touch.Check();
        Assert.Equal(TOUCHSTATE.move, touch.touchState);
        Assert.Equal(new Vector2(10, 10), touch.touchDis);
        Fingers(Finger(0, TouchPhase.Ended, 50, 50));
        touch.Check();
        Assert.Equal(TOUCHSTATE.anotherup, touch.touchState);
        Assert.Equal(new Vector2(-200, 0), touch.GetMove());
        Input.touches = new UnityEngine.Touch[0];
    }

    /// <summary>
    /// Fingers 3 and 4 press buttons 0 and 1. Slot 2 is null because only two fingers are down. In
    /// the next frame only finger 3 is listed: it ends inside its own button, which gives sameup.
    /// After ReleaseMultiTouch, finger 4's release leaves no slot filled.
    /// </summary>
    [Fact]
    public void MultiTouchFollowsEachFingerAndReleaseDropsTheHeldOnes()
    {
        ButtonTouch touch = TwoButtons();
        touch.SwitchAll(true);
        Fingers(Finger(3, TouchPhase.Began, 50, 50), Finger(4, TouchPhase.Began, 250, 50));
        touch.MultiCheck();
        Assert.Equal(1, touch.Get_MultiTouch(1).idx_down);
        Assert.Null(touch.Get_MultiTouch(2));

        Fingers(Finger(3, TouchPhase.Ended, 60, 60));
        touch.MultiCheck();
        Assert.Equal(TOUCHSTATE.sameup, touch.Get_MultiTouch(0).state);
        Assert.Equal(TOUCHSTATE.none, touch.Get_MultiTouch(1).state);

        touch.ReleaseMultiTouch();
        Fingers(Finger(4, TouchPhase.Ended, 250, 50));
        touch.MultiCheck();
        Assert.Null(touch.Get_MultiTouch(0));
        Input.touches = new UnityEngine.Touch[0];
    }

    /// <summary>
    /// The block is 1 long, started at 10. At 10.75 the expected scale of 0.25 is the part of the
    /// block still left. The end is reported once at 11, and 12 reads Stop. With true passed in,
    /// the end at 21 starts the timer again, so 21.5 is Run.
    /// </summary>
    [Fact]
    public void ABlockTimerStopsAfterItsEndUnlessItRestarts()
    {
        MYTIME time = new MYTIME();
        time.Set_Block(1);
        Assert.Equal(MyTimeState.Stop, time.CheckEnd(false, 0));
        time.Start(10);
        Assert.Equal(MyTimeState.Run, time.CheckEnd(false, 10.5f));
        Assert.Equal(0.25f, time.Get_TimeScale(10.75f));
        Assert.Equal(MyTimeState.End, time.CheckEnd(false, 11));
        Assert.Equal(MyTimeState.Stop, time.CheckEnd(false, 12));

        time.Start(20);
        Assert.Equal(MyTimeState.End, time.CheckEnd(true, 21));
        Assert.Equal(MyTimeState.Run, time.CheckEnd(true, 21.5f));
    }

    /// <summary>
    /// Spacing is 100 and the centre is at x 300. A drag of -140 moves 1.4 icons and lands on index
    /// 1. A further -260 moves 2.6 more, which gives 3.6 and rounds to 4. Drags of -1000 and +1000
    /// are held to 4 and 0. Once time moves on by 1, the callback fires once, and icon 2 sits at
    /// 300 + 2 × 100.
    /// </summary>
    [Fact]
    public void TheCarouselSnapsToTheNearestIconWithinTheListAndCallsBackAtTheEndOfTheMove()
    {
        List<GM2GUITouchAI> icons = new List<GM2GUITouchAI>();
        for (int i = 0; i < 5; i++)
            icons.Add(new GM2GUITouchAI(new Vector2(300, 200), new Rect(0, 0, 10, 10)));
        GUIGroupMove group = new GUIGroupMove();
        group.Init(icons, 3, GUIGroupMove.EM_FIRSTTYPE.mid, new Vector2(300, 200), 100);
        group.GoTo(0);
        Assert.Equal(new[] { true, true, false, false, false }, icons.ConvertAll(icon => icon.visible));

        group.DragUp(-140);
        Assert.Equal(1, group.now_idx);
        group.DragUp(-260);
        Assert.Equal(4, group.now_idx);
        group.DragUp(-1000);
        Assert.Equal(4, group.now_idx);
        group.DragUp(1000);
        Assert.Equal(0, group.now_idx);

        int ends = 0;
        icons[0].Set_MoveEndCall(() => ends++);
        Time.realtimeSinceStartup += 1;
        icons.ForEach(icon => icon.Update());
        icons.ForEach(icon => icon.Update());
        Assert.Equal(1, ends);
        Assert.Equal(300, icons[0].GetPos().x);
        Assert.Equal(500, icons[2].GetPos().x);
    }

    /// <summary>
    /// Unlocking 7 with 3 and then 2 gives 5, and one use leaves 4. An unlock of -1 means no limit
    /// and stays -1 after use. Using role 9, which was never unlocked, keeps it at 0.
    /// </summary>
    [Fact]
    public void RoleCountsMeanOwnedWithoutLimitLockedOrUsesLeft()
    {
        SAVEDATA.data = new SAVEDATA();
        SAVEDATA data = SAVEDATA.data;
        Assert.Equal(0, data.HasRole(7));
        data.UnLockRole(7, 3);
        data.UnLockRole(7, 2);
        data.select_role = 7;
        SAVEDATA.UseRole();
        Assert.Equal(4, data.HasRole(7));
        Assert.Single(data.list_up);

        data.UnLockRole(8, -1);
        data.select_role = 8;
        SAVEDATA.UseRole();
        Assert.Equal(-1, data.HasRole(8));
        data.select_role = 9;
        SAVEDATA.UseRole();
        Assert.Equal(0, data.HasRole(9));
    }

    /// <summary>
    /// Extra values are ignored. A %s with no value left stays as it is.
    /// </summary>
    [Fact]
    public void CombineFillsThePlacesInOrder()
    {
        Assert.Equal("3 of 10 left", ColdText.Combine("%s of %s left", new int[] { 3, 10 }));
        Assert.Equal("Uses: Max", ColdText.Combine("Uses: %s", new string[] { "Max", "more" }));
        Assert.Equal("1 and %s", ColdText.Combine("%s and %s", new int[] { 1 }));
    }

    /// <summary>
    /// The box is 50 wide and 20 high with text size 10, so each page holds two lines. A page past
    /// the end gives an empty string.
    /// </summary>
    [Fact]
    public void ACaptionIsWrappedIntoPagesThatFitTheBox()
    {
        GameObject caption = new GameObject("caption");
        ((GUITextObj)caption.AddComponent(typeof(GUITextObj))).size = 10;
        WrapFeedText wrap = (WrapFeedText)caption.AddComponent(typeof(WrapFeedText));
        wrap.SetWrap(50, 20, "one two three four five six");
        Assert.Equal("one two\nthree four", wrap.GetPageText(0));
        Assert.Equal("five six", wrap.GetPageText(1));
        Assert.Equal(string.Empty, wrap.GetPageText(2));
    }
}
