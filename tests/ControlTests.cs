// The rules of the screens' parts: date picker clamps, swipes, heart dragging, list orders, comment layout.
using System;
using System.Linq;
using Alice.Manager.Common;
using Picker;
using Player;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using WELROFEN.Controller;
using WELROFEN.Data;
using WELROFEN.Model;
using WELROFEN.Util;
using WELROFEN.View;
using Xunit;

namespace Tests
{
    public class ControlTests : IDisposable
    {
        private readonly GameObject root;

        public ControlTests()
        {
            // xUnit builds a new instance of this class for every test case, so the app is booted
            // and a fresh root made before each test.
            App.Boot();
            // Every object the tests build is parented under this root, so destroying it in
            // Dispose removes them all at once.
            root = new GameObject("test");
        }

        public void Dispose()
        {
            UnityEngine.Object.Destroy(root);
            // Unity's Destroy takes effect at the end of the current frame, so one frame is run
            // here before the next test starts.
            EngineHost.Frame();
        }

        private static PointerEventData At(float x, float y, float dx = 0, float dy = 0)
        {
            // The delta defaults to zero because most handlers here only read the position; the
            // dragger tests pass a delta instead.
            return new PointerEventData(EventSystem.current) { position = new Vector2(x, y), delta = new Vector2(dx, dy) };
        }

        private ExampleDatePicker DatePicker()
        {
            // The picker's object is created inactive and only switched on once all three column
            // fields are set, so its start-up code sees every column.
            ExampleDatePicker picker = Kit.Obj("picker", root.transform, false).AddComponent<ExampleDatePicker>();
            string[] columns = { "m_DayPickerScrollRect", "m_HourPickerScrollRect", "m_MinutePickerScrollRect" };
            // Columns get 121, 12 and 31 items in order; the third, stored in the field named
            // m_MinutePickerScrollRect, is the one DayIndex reads and the date tests scroll as
            // days.
            int[] counts = { 121, 12, 31 };
            for (int i = 0; i < 3; i++)
            {
                MassivePickerScrollRect column = Kit.Obj<MassivePickerScrollRect>(columns[i], picker.transform);
                column.itemCount = counts[i];
                // Each column reports its selection straight to the picker, which is how a scroll
                // becomes a change of SelectedDate.
                column.onSelectItem.AddListener(picker.OnSelectItem);
                Kit.Set(picker, columns[i], column);
            }
            picker.gameObject.SetActive(true);
            return picker;
        }

        private static int DayIndex(ExampleDatePicker picker)
        {
            // Zero-based, so index 29 is the 30th entry of the third column.
            return Kit.Get<MassivePickerScrollRect>(picker, "m_MinutePickerScrollRect").GetSelectedItemIndex();
        }

        [Fact]
        public void DatePickerClampsDaysPastTheEndOfTheMonth()
        {
            ExampleDatePicker picker = DatePicker();
            picker.Init(new DateTime(2001, 4, 1));
            // One second lets the columns finish moving to the initial date before the test
            // scrolls.
            EngineHost.RunSeconds(1);
            // Index 30 is the 31st day, which April does not have.
            Kit.Get<MassivePickerScrollRect>(picker, "m_MinutePickerScrollRect").ScrollAt(30, true);
            EngineHost.Frame();
            // After a single frame the selected date is already clamped to the month's last day,
            // the 30th.
            Assert.Equal(new DateTime(2001, 4, 30), picker.SelectedDate);
            EngineHost.RunSeconds(1);
            // Given a second, the column itself moves back to index 29, the 30th.
            Assert.Equal(29, DayIndex(picker));
            picker.Init(new DateTime(2001, 2, 1));
            EngineHost.Frame();
            // In 2001 February has 28 days, so index 30 clamps to the 28th, index 27.
            Kit.Get<MassivePickerScrollRect>(picker, "m_MinutePickerScrollRect").ScrollAt(30, true);
            EngineHost.RunSeconds(1);
            Assert.Equal(27, DayIndex(picker));
            Assert.Equal(new DateTime(2001, 2, 28), picker.SelectedDate);
            picker.Init(new DateTime(2000, 2, 1));
            EngineHost.Frame();
            // 2000 is a leap year: index 29, the 30th, clamps to the 29th, which is index 28.
            Kit.Get<MassivePickerScrollRect>(picker, "m_MinutePickerScrollRect").ScrollAt(29, true);
            EngineHost.Frame();
            Assert.Equal(new DateTime(2000, 2, 29), picker.SelectedDate);
            EngineHost.RunSeconds(1);
            Assert.Equal(28, DayIndex(picker));
        }

        private SwipeSurfaceManager Swiper(Action swiped, Action clicked)
        {
            SwipeSurfaceManager s = Kit.Obj<SwipeSurfaceManager>("row", root.transform);
            // With 25 and 150 the theory below shows where the thresholds fall: 30 units left in
            // 0.1 s counts, while 20 units or a 0.5 s swipe does not.
            s.InitValues(25f, 150f, swiped, clicked);
            // A second passes before any swipe, so each test starts its swipes with that much time
            // already run on the surface.
            EngineHost.RunSeconds(1);
            return s;
        }

        private static void Swipe(SwipeSurfaceManager s, float dx, float dy, float seconds)
        {
            // The gesture starts at (300, 300); the waited seconds sit between the begin and the
            // single drag, so they are the whole swipe's duration.
            s.OnBeginDrag(At(300, 300));
            EngineHost.RunSeconds(seconds);
            s.OnDrag(At(300 + dx, 300 + dy));
            s.OnEndDrag(At(300 + dx, 300 + dy));
        }

        [Theory]
        [InlineData(-30, 0, 0.1, 1)]   // left, far and fast enough
        [InlineData(-20, 0, 0.1, 0)]   // too short
        [InlineData(-30, 0, 0.5, 0)]   // too slow
        [InlineData(30, 0, 0.1, 0)]    // right
        [InlineData(-30, 30, 0.1, 0)]  // a tie goes to up
        [InlineData(-30, -31, 0.1, 0)] // down
        public void SwipeReportsOnlyLeftSwipesPastBothThresholds(float dx, float dy, double seconds, int expected)
        {
            int swipes = 0;
            Swipe(Swiper(() => swipes++, () => { }), dx, dy, (float)seconds);
            Assert.Equal(expected, swipes);
        }

        [Fact]
        public void SwipeWaitsOutItsCooldownAfterEachSwipe()
        {
            int swipes = 0;
            SwipeSurfaceManager s = Swiper(() => swipes++, () => { });
            // The left swipe just after this right one is ignored, so the right swipe also starts
            // the cooldown.
            Swipe(s, 30, 0, 0.1f);
            Swipe(s, -30, 0, 0.1f);
            Assert.Equal(0, swipes);
            // 0.8 s of waiting is enough for the next left swipe to count again.
            EngineHost.RunSeconds(0.8f);
            Swipe(s, -30, 0, 0.1f);
            // This swipe comes straight after a counted one and falls inside the cooldown, so the
            // count stays at 1.
            Swipe(s, -30, 0, 0.1f);
            Assert.Equal(1, swipes);
            EngineHost.RunSeconds(0.8f);
            Swipe(s, -30, 0, 0.1f);
            Assert.Equal(2, swipes);
        }

        [Fact]
        public void SwipeSurfaceCountsAPointerUpWithoutDragAsAClick()
        {
            int clicks = 0;
            SwipeSurfaceManager s = Swiper(() => { }, () => clicks++);
            s.OnPointerDown(At(1, 1));
            // A down and up with no drag in between counts as one click.
            s.OnPointerUp(At(1, 1));
            Assert.Equal(1, clicks);
            s.OnBeginDrag(At(1, 1));
            // While a drag is open (begun, not ended) a pointer up is not a click.
            s.OnPointerUp(At(1, 1));
            Assert.Equal(1, clicks);
            s.OnEndDrag(At(1, 1));
            // Once the drag has ended, the next pointer up is a click again.
            s.OnPointerUp(At(1, 1));
            Assert.Equal(2, clicks);
            // A drag cut off by hiding the row gets no end; shown again, a tap is a click.
            s.OnBeginDrag(At(1, 1));
            // Deactivating the object mid-drag clears the open drag, so the tap after reactivation
            // counts.
            s.gameObject.SetActive(false);
            s.gameObject.SetActive(true);
            s.OnPointerUp(At(1, 1));
            Assert.Equal(3, clicks);
        }

        private UIElementDragger Heart(bool up)
        {
            // The dragger gets its own parent object because Drag reads the parent's local
            // position: the dragger moves its parent.
            GameObject heartRoot = Kit.Obj("heart", root.transform);
            UIElementDragger d = Kit.Obj<UIElementDragger>("Heart", heartRoot.transform);
            // isUp picks which of the two areas, upper or lower, the heart is limited to.
            d.isUp = up;
            return d;
        }

        private static Vector3 Drag(UIElementDragger d, float dx, float dy)
        {
            // Only the delta matters here; positions build up, each drag adding to where the
            // parent already is.
            d.OnDrag(At(0, 0, dx, dy));
            return d.transform.parent.localPosition;
        }

        [Fact]
        public void DraggerMovesThreeQuartersOfThePointerWithinItsArea()
        {
            UIElementDragger up = Heart(true);
            UIElementDragger down = Heart(false);
            up.OnBeginDrag(At(0, 0));
            down.OnBeginDrag(At(0, 0));
            // 0.75 of the delta: (40, 80) moves the parent to (30, 60).
            Assert.Equal(new Vector3(30, 60, 0), Drag(up, 40, 80));
            // 30 + 750 and 60 + 750 would overshoot, so both are clamped to the upper area's
            // corner at (330, 630).
            Assert.Equal(new Vector3(330, 630, 0), Drag(up, 1000, 1000));
            // The same area stops at x -330 and at y 0, its lower edge, so the up heart never goes
            // below zero.
            Assert.Equal(new Vector3(-330, 0, 0), Drag(up, -2000, -2000));
            Assert.Equal(new Vector3(-30, -60, 0), Drag(down, -40, -80));
            Assert.Equal(new Vector3(330, -630, 0), Drag(down, 1000, -1000));
            // For a down heart y is kept between -630 and 0, so a large upward drag stops at 0
            // while x stays at 330.
            Assert.Equal(new Vector3(330, 0, 0), Drag(down, 0, 2000));
            up.OnEndDrag(At(0, 0));
            down.OnEndDrag(At(0, 0));
        }

        [Fact]
        public void DraggersAllowOneUpAndOneDownDragAtATime()
        {
            UIElementDragger up1 = Heart(true);
            UIElementDragger up2 = Heart(true);
            UIElementDragger down = Heart(false);
            up1.OnBeginDrag(At(0, 0));
            // up1 already holds the single up slot, so this begin is ignored and up2's drags have
            // no effect.
            up2.OnBeginDrag(At(0, 0));
            down.OnBeginDrag(At(0, 0));
            Assert.Equal(Vector3.zero, Drag(up2, 40, 40));
            Assert.Equal(new Vector3(30, 30, 0), Drag(up1, 40, 40));
            Assert.Equal(new Vector3(30, -30, 0), Drag(down, 40, -40));
            up1.OnEndDrag(At(0, 0));
            // With up1 ended, the up slot is free and up2 can take it; it starts from zero, ending
            // at (30, 30).
            up2.OnBeginDrag(At(0, 0));
            Assert.Equal(new Vector3(30, 30, 0), Drag(up2, 40, 40));
            // Deactivating up2 mid-drag releases the up slot without an end event, letting up1
            // begin again and move on from (30, 30) to (60, 60).
            up2.gameObject.SetActive(false);
            up1.OnBeginDrag(At(0, 0));
            Assert.Equal(new Vector3(60, 60, 0), Drag(up1, 40, 40));
            up1.OnEndDrag(At(0, 0));
            down.OnEndDrag(At(0, 0));
        }

        private ListView List(ResultData[] results, ListController.ListOrder order, out int locked)
        {
            ListView view = Kit.Obj<ListView>("list", root.transform);
            // The list prefab is filled as well and then hidden, so Rows counts only the rows
            // SetUI adds under the content.
            Kit.Fill(view);
            ListItemView prefab = Kit.Get<ListItemView>(view, "listItemViewPrefab");
            Kit.Fill(prefab);
            prefab.gameObject.SetActive(false);
            // SetUI returns the number of locked results; the four actions are no-ops because no
            // row is pressed here.
            locked = view.SetUI(results, order, id => { }, id => { }, id => { }, id => { });
            return view;
        }

        private static int[] Rows(ListView view)
        {
            Transform content = Kit.Get<RectTransform>(view, "scrollViewContent");
            // Rows gives each row's loveRate in child order, which is the order the list shows.
            return Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i).GetComponent<ListItemView>().ResultData.loveRate).ToArray();
        }

        private static string Text(ListView view, string field)
        {
            return Kit.Get<Text>(view, field).text;
        }

        [Fact]
        public void ListOrdersByDateOrRateOrShowsTheLockedAndCountsLocks()
        {
            ResultData[] results = { RuleTests.Result(50, 1, true), RuleTests.Result(90, 3), RuleTests.Result(70, 2, true) };
            // Two of the three results are built locked, so SetUI reports 2.
            ListView view = List(results, ListController.ListOrder.Registration, out int locked);
            Assert.Equal(2, locked);
            Assert.Equal(new[] { 90, 70, 50 }, Rows(view));
            // The lock count is 2 of 4 and the list count 3 of 30.
            Assert.Equal(("2", "4", "3", "30"), (Text(view, "lockText"), Text(view, "lockMaxText"), Text(view, "numText"), Text(view, "numMaxText")));
            // The view keeps these same objects, so changing a rate here changes the next Resort:
            // the 50 row becomes 95 and sorts first by match.
            results[0].loveRate = 95;
            view.Resort(ListController.ListOrder.Match);
            Assert.Equal(new[] { 95, 90, 70 }, Rows(view));
            // The lock order shows only the locked results, 70 and 95, and leaves the empty-list
            // image hidden because rows remain.
            view.Resort(ListController.ListOrder.Lock);
            Assert.Equal(new[] { 70, 95 }, Rows(view));
            Assert.False(Kit.Get<Image>(view, "noListTextImage").gameObject.activeSelf);
            view.Resort(ListController.ListOrder.Registration);
            Assert.Equal(new[] { 90, 70, 95 }, Rows(view));
            results[1].SetLock(true);
            // Lock returns the new locked count, 3, and updates the lock text to match.
            Assert.Equal(3, view.Lock(results[1].id));
            Assert.Equal("3", Text(view, "lockText"));
            ListView onlyLocked = List(new[] { RuleTests.Result(10, 1) }, ListController.ListOrder.Lock, out locked);
            // With no locked result, the lock order shows no rows and the empty-list image is
            // active.
            Assert.Equal(0, locked);
            Assert.Empty(Rows(onlyLocked));
            Assert.True(Kit.Get<Image>(onlyLocked, "noListTextImage").gameObject.activeSelf);
        }

        [Fact]
        public void ResultCommentIsLaidOutOnThreeIndentedLines()
        {
            ResultView view = Kit.Obj<ResultView>("result", root.transform);
            Kit.Fill(view);
            foreach (string bar in new[] { "enthusiasmBarView", "leaderBarView", "bedBarView" })
            {
                Kit.Fill(Kit.Get<ResultStatusBarView>(view, bar));
            }
            ResultData r = RuleTests.Result(70, 1);
            r.loveComment = DBUtil.loveCommentTable[0, 0];
            // SetUI splits the comment on spaces and places the parts on three lines: the first
            // alone, the second and third after one tab, the rest after two tabs.
            view.SetUI(r);
            string nl = Environment.NewLine;
            Assert.Equal("マンネリが" + nl + "\t強制終了\t呼び起こす" + nl + "\t\t突風覚悟で　嵐に向かえ", Kit.Get<Text>(view, "commentText").text);
            r.loveComment = DBUtil.loveCommentTable[1, 8];
            view.SetUI(r);
            // This entry has a fifth part, which follows the fourth on the last line after a tab.
            Assert.Equal("どう見ても" + nl + "\tお世話配慮の\tお母(父)さん" + nl + "\t\t愛情過多は\t咲けぬ花かも", Kit.Get<Text>(view, "commentText").text);
            Assert.Equal("70", Kit.Get<Text>(view, "loveRateText").text);
            r.loveComment = "one two three";
            // With only three parts there is no fourth for the last line, and SetUI throws
            // IndexOutOfRangeException.
            Assert.Throws<IndexOutOfRangeException>(() => view.SetUI(r));
        }

        [Fact]
        public void FusedHeartsGetTheSpriteOfTheirColoursInEitherOrder()
        {
            // The controller's object is created inactive, as the date picker's is, and never
            // switched on; only one private method is called on it.
            AnimationController game = Kit.Obj("game", root.transform, false).AddComponent<AnimationController>();
            string[] names = { "Blue", "Pink", "Yellow", "Green", "Orange", "Purple" };
            // Sprites are named after colours in a fixed order, so the returned sprite's name
            // shows which slot the pair of colours maps to.
            Kit.Set(game, "heartFusionSprite", names.Select(n => new Sprite(n)).ToArray());
            // GetHeartFusionSprite is private, so it is fetched by reflection and called with two
            // hearts.
            System.Reflection.MethodInfo fuse = typeof(AnimationController).GetMethod("GetHeartFusionSprite", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
            Func<DragHeart.DragHeartColor, DragHeart.DragHeartColor, string> sprite = (a, b) =>
            {
                // Each call makes two new hearts under root; Dispose removes them with everything
                // else.
                DragHeart first = Kit.Obj<DragHeart>("a", root.transform);
                DragHeart second = Kit.Obj<DragHeart>("b", root.transform);
                first.color = a;
                second.color = b;
                return ((Sprite)fuse.Invoke(game, new object[] { first, second })).name;
            };
            // Blue and pink give purple, yellow and pink orange, yellow and blue green in either
            // order, and two yellows stay yellow.
            Assert.Equal("Purple", sprite(DragHeart.DragHeartColor.Blue, DragHeart.DragHeartColor.Pink));
            Assert.Equal("Orange", sprite(DragHeart.DragHeartColor.Yellow, DragHeart.DragHeartColor.Pink));
            Assert.Equal("Green", sprite(DragHeart.DragHeartColor.Yellow, DragHeart.DragHeartColor.Blue));
            Assert.Equal("Green", sprite(DragHeart.DragHeartColor.Blue, DragHeart.DragHeartColor.Yellow));
            Assert.Equal("Yellow", sprite(DragHeart.DragHeartColor.Yellow, DragHeart.DragHeartColor.Yellow));
        }
    }
}
