// One test per job of the app, driving the booted app through the player's commands.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Picker;
using Player;
using UnityEngine;
using UnityEngine.UI;
using WELROFEN.Controller;
using WELROFEN.Data;
using WELROFEN.Model;
using WELROFEN.Util;
using WELROFEN.View;
using Xunit;
using Blood = WELROFEN.Data.DataDefine.BloodType;
using Sex = WELROFEN.Data.DataDefine.SexType;

namespace Tests
{
    public class JobTests
    {
        /// <summary>
        /// The save file the app writes under its data folder; tests read it to check what was
        /// stored.
        /// </summary>
        private static string SaveFile => Path.Combine(App.Data, "WELROFEN.save");

        public JobTests()
        {
            // The app is booted for every test, since xUnit makes a new instance per test case.
            App.Boot();
        }

        // Runs frames, one at a time (with a little real time for the internet check), until done.
        private static void Until(Func<bool> done, string what)
        {
            Stopwatch clock = Stopwatch.StartNew();
            for (int i = 0; !done(); i++)
            {
                // After 3000 frames or 60 seconds the test fails, naming what never came and
                // dumping App.Show() to tell what was on screen instead.
                if (i > 3000 || clock.Elapsed.TotalSeconds > 60)
                {
                    Assert.Fail("never " + what + "\n" + App.Show());
                }
                // "wait 0" advances the app by one frame without adding game time.
                App.Do("wait 0");
                if (i % 10 == 0)
                {
                    Thread.Sleep(1);
                }
            }
        }

        // The first object of that name under t (itself included), active or not.
        private static Transform Under(Transform t, string name)
        {
            // Depth first: the loop stops at once if t itself has the name, otherwise each child's
            // subtree is searched in order and the first hit returned.
            for (int i = 0; t.name != name && i < t.childCount; i++)
            {
                Transform found = Under(t.GetChild(i), name);
                if (found != null)
                {
                    return found;
                }
            }
            return t.name == name ? t : null;
        }

        private static bool On(string name)
        {
            return App.Find(name) != null;
        }

        private static bool Masked => On("UIMask");

        private static string Text(string name, string under = null)
        {
            // With under given, the search runs below that object, so same-named texts under
            // different parents (MyNumberText in each bar) can be told apart.
            return (under == null ? App.Find(name).transform : Under(App.Find(under).transform, name)).GetComponent<Text>().text;
        }

        private static List<string> Texts(string name)
        {
            // All active objects with that name, in the order Commands.Active() yields them, which
            // the list tests read as row order.
            return Commands.Active().Where(g => g.name == name).Select(g => g.GetComponent<Text>().text).ToList();
        }

        private static string Comment(string comment)
        {
            string[] w = comment.Split(' ');
            // Builds the expected three-line layout the result view makes: "a b c d" becomes "a",
            // newline, tab "b" tab "c", newline, two tabs "d"; a fifth word follows the fourth
            // after a tab, and fewer than four words throws.
            return w[0] + Environment.NewLine + "\t" + w[1] + "\t" + w[2] + Environment.NewLine + "\t\t" + w[3] + (w.Length > 4 ? "\t" + w[4] : "");
        }

        private static ResultData Saved(params ResultData[] results)
        {
            // The old save is deleted first so only these results are stored; with none given the
            // save ends up empty.
            SaveFileManager.DeleteSave();
            foreach (ResultData r in results)
            {
                ResultDataManager.AddResultData(r);
            }
            SaveFileManager.Save();
            // The last result is returned, or null when none was passed.
            return results.LastOrDefault();
        }

        private static void Pick(DateTime d)
        {
            // The year column starts at 1920 and month and day are zero-based, so 2001-04-31
            // becomes Year 81, Month 3, Day 30; the one-second wait lets the columns settle before
            // OK.
            App.Do("pick Year " + (d.Year - 1920), "pick Month " + (d.Month - 1), "pick Day " + (d.Day - 1), "wait 1", "click PickerOkButton");
        }

        private static void StartInput()
        {
            App.Do("click StartButton");
            // The mask must be gone too, because clicks made while it shows do not reach the
            // buttons.
            Until(() => App.Loaded("InputScene") && On("PickerOkButton") && !Masked, "the input scene");
        }

        // One input pass: the date on the picker, the toggles, next.
        private static void Fill(DateTime date, string sex, string blood)
        {
            Pick(date);
            App.Do("toggle " + sex, "toggle " + blood, "wait 1");
            if (On("NextButtonOff"))
            {
                App.Do("click NextButtonOff");
            }
            App.Do("click NextButton");
        }

        // Title -> input (2000-01-01 male A, 1985-07-23 female O) -> the heart game.
        private static void EnterInput()
        {
            StartInput();
            Fill(new DateTime(2000, 1, 1), "Male", "A");
            // The partner pass is the same scene showing a different label, so the label and the
            // picker button are waited for rather than a scene load.
            Until(() => On("PartnerBirthdayLabel") && On("PickerOkButton") && !Masked, "the partner pass");
            Fill(new DateTime(1985, 7, 23), "Female", "O");
            // The input scene must be unloaded as well, so the heart game is the screen that
            // remains.
            Until(() => App.Loaded("AnimationScene") && !App.Loaded("InputScene"), "the heart game");
        }

        private static void Revealed()
        {
            // The animation scene must have unloaded and the mask cleared before the result's
            // texts and buttons are used.
            Until(() => App.Loaded("ResultScene") && !App.Loaded("AnimationScene") && !Masked, "the revealed result");
        }

        private static void ToRegister()
        {
            // Title(true) is used here because in that mode the confirm popup offers its OK
            // button; in the normal mode a save shows the ad button instead.
            Title(true);
            EnterInput();
            // After 5.5 s of the heart game, SkipL ends it and the result is revealed.
            App.Do("wait 5.5", "click SkipL");
            Revealed();
            App.Do("click SaveButton");
            Until(() => On("ConfirmOkButton"), "the confirm popup");
            App.Do("click ConfirmOkButton");
            Until(() => App.Loaded("RegisterScene") && On("NameInput"), "the register popup");
        }

        private static void Title(bool editor = false)
        {
            // The flag is handed to App.Title; tests pass true where they need the confirm OK
            // buttons rather than the ad ones.
            App.Title(editor);
        }

        [Fact]
        public void BootLoadsDataClearsInputAndShowsTheTitle()
        {
            // At the default screen size the boot shows the ordinary title background, not the
            // tall-screen one, with the mask up.
            Assert.Contains("  TitleBackground", App.BootScreen);
            Assert.DoesNotContain("iPhoneXTitleBackground", App.BootScreen);
            Assert.Matches("(?m)^ +UIMask$", App.BootScreen);
            Assert.Contains("music: MainMenuBGM", App.BootScreen);
            // BootLoveNum, BootName and BootIds are what the app had read when booting, checked as
            // one tuple.
            Assert.Equal((5, (string)null, "77"), (App.BootLoveNum, App.BootName, App.BootIds));
            Assert.Contains("== TitleScene", App.TitleScreen);
            Assert.Contains("AfterButtonGroup", App.TitleScreen);
            // Once the title is shown the mask is gone.
            Assert.DoesNotMatch("(?m)^ +UIMask$", App.TitleScreen);
        }

        [Fact]
        public void TitleShowsItsFormsPopupLinksAndRoutes()
        {
            Saved(RuleTests.Result(42, 2));
            Title();
            // With a saved result the title shows the after-save button group.
            Assert.True(On("AfterButtonGroup") && !On("BeforeButtonGroup"));
            App.Do("click InfoButton");
            // The mask covers the screen while the popup opens; after a second it is gone and the
            // popup is up.
            Assert.True(Masked);
            App.Do("wait 1");
            Assert.True(On("InfoPopup") && !Masked);
            TitleView view = App.Find<TitleView>();
            Assert.Contains("open URL " + view.SnsUrl, App.Do("tap SnsText"));
            Assert.Contains("open URL " + view.Link2Url, App.Do("tap Link2Text"));
            // Deleting data removes the save file, switches to the before-save buttons and closes
            // the popup.
            App.Do("click DeleteDataButton", "wait 2");
            Assert.False(File.Exists(SaveFile));
            Assert.True(On("BeforeButtonGroup") && !On("AfterButtonGroup") && !On("InfoPopup"));
            Assert.Contains("open URL http://www.maker.example/", App.Do("click TwitterButton", "wait 1"));
            App.Do("click DebugAnimationButton", "wait 1");
            // The debug button goes straight to the heart game, replacing the title.
            Assert.True(App.Loaded("AnimationScene") && !App.Loaded("TitleScene"));
            Title();
            StartInput();
            Assert.False(App.Loaded("TitleScene"));
        }

        [Fact]
        public void InputPrefillsPicksClampsStoresAndReturns()
        {
            // The newest result's self data (1995-06-15, female, AB) is what the input scene
            // prefills, so it is saved last.
            ResultData newest = new ResultData(new InputData(1995, 6, 15, Sex.Female, Blood.AB), new InputData(1988, 2, 3, Sex.Male, Blood.B), 1, "a b c d", 1, 1, 1, "m", "t", "h");
            Saved(RuleTests.Result(10, 1), newest);
            Title();
            StartInput();
            Assert.Equal(("1995", "06", "15"), (Text("YearText"), Text("MonthText"), Text("DayText")));
            Assert.True(App.Find("Female").GetComponent<Toggle>().isOn && App.Find("AB").GetComponent<Toggle>().isOn && On("SelfBirthdayLabel"));
            // Year 81 is 2001, Month 3 April, Day 30 the 31st; April has 30 days, so the day
            // column moves back to index 29.
            App.Do("pick Year 81", "pick Month 3", "pick Day 30", "wait 1");
            Assert.Equal(29, App.Find("Day").GetComponent<MassivePickerScrollRect>().GetSelectedItemIndex());
            Assert.Contains("Year picker 81 \"2001\"", App.Show());
            // Only the blood type changes here, to O; the sex stays as prefilled.
            App.Do("click PickerOkButton", "toggle O", "click NextButton");
            Until(() => On("PartnerBirthdayLabel") && !On("SelfBirthdayLabel") && !Masked, "the partner pass");
            InputData self = InputDataValue.GetSelfValue(InputDataValue.GetValue());
            // The stored self value is the clamped date, so 2001-04-30, with female and O.
            Assert.Equal(("2001-04-30", Sex.Female, Blood.O), (self.BirthDatetimeString, self.SexType, self.BloodType));
            // The partner pass is prefilled from the newest result's partner: 1988-02-03, male, B.
            Assert.Equal(("1988", "02", "03"), (Text("YearText"), Text("MonthText"), Text("DayText")));
            Assert.True(App.Find("Male").GetComponent<Toggle>().isOn && App.Find("B").GetComponent<Toggle>().isOn);
            App.Do("click ReturnButton");
            Until(() => App.Loaded("InputScene") && On("SelfBirthdayLabel") && !Masked, "the self pass again");
            // Returning from the partner pass clears the stored self value.
            Assert.Null(InputDataValue.GetSelfValue(InputDataValue.GetValue()));
            App.Do("click ReturnButton");
            Until(() => App.Loaded("TitleScene") && !App.Loaded("InputScene"), "the title");
        }

        private static List<DragHeart> Hearts()
        {
            // The hearts currently active, in Commands.Active() order.
            return Commands.Active().Select(g => g.GetComponent<DragHeart>()).Where(h => h != null).ToList();
        }

        // Drags the first top heart down onto the first bottom one.
        private static void Fuse()
        {
            List<DragHeart> hearts = Hearts();
            DragHeart up = hearts.First(h => h.isUp);
            Vector3 from = up.transform.position;
            Vector3 to = hearts.First(h => !h.isUp).transform.position;
            // The drag command names the heart by its 1-based position among active objects called
            // Heart.
            int nth = Commands.Active().Where(g => g.name == "Heart").ToList().IndexOf(up.gameObject) + 1;
            // Distances are divided by 0.75 because a dragged heart moves three quarters of the
            // pointer's delta; horizontally the move reaches the bottom heart's x, vertically it
            // takes the heart from its y to zero. Invariant formatting keeps a dot as the decimal
            // mark.
            App.Do(FormattableString.Invariant($"drag Heart#{nth} {(to.x - from.x) / 0.75f} {-from.y / 0.75f}"), "wait 0.2");
            // A fusion removes both hearts, so two fewer remain.
            Assert.Equal(hearts.Count - 2, Hearts().Count);
        }

        [Fact]
        public void HeartsThatMeetFuseForAnExtraPoint()
        {
            InputDataValue input = new InputDataValue();
            // The input is set directly, so the debug button can start the heart game without the
            // input scene.
            InputDataValue.SetSelfValue(input, 2000, 1, 1, Sex.Male, Blood.A);
            InputDataValue.SetPartnerValue(input, 1985, 7, 23, Sex.Female, Blood.O);
            Title();
            App.Do("click DebugAnimationButton", "wait 1");
            // The tutorial shows at first and is gone once the first two hearts have spawned.
            Assert.True(On("Tutorial"));
            Until(() => Hearts().Count == 2, "the first two hearts");
            Assert.False(On("Tutorial"));
            Fuse();
            Assert.EndsWith("Fusion", App.Find("FusionHeart").GetComponent<Image>().sprite.name);
            // Fusing the first pair before the rest have spawned does not end the game.
            App.Do("wait 2.5");
            Assert.True(App.Loaded("AnimationScene") && !Masked);
            // Both time bars have started to drain, so the game is still running.
            Assert.True(App.Find("BlueTimeBar").GetComponent<Image>().fillAmount < 1f && App.Find("PinkTimeBar").GetComponent<Image>().fillAmount < 1f);
            List<DragHeart> hearts = Hearts();
            Assert.Equal(4, hearts.Count);
            Assert.Equal(2, hearts.Count(h => h.isUp));
            Fuse();
            // Three fusions in all: this input scores 25 without any, as the next test shows, so
            // the 28 below is 25 plus one point each.
            Fuse();
            // A skip late in the 2-second wait after the last fusion ends the game once.
            App.Do("wait 1.5", "click SkipL", "wait 3");
            Revealed();
            // The scene log holds ResultScene only once, so the skip and the end of the game did
            // not both load it.
            Assert.Equal(1, EngineHost.LoadedScenes.Count(s => s == "ResultScene"));
            Assert.Equal("28", Text("LoveRateText"));
        }

        [Fact]
        public void ResultComputesTheScoresAndSavesThroughTheAd()
        {
            // The save is emptied, so the save check below starts with no stored result.
            Saved();
            Title();
            EnterInput();
            Revealed();
            Assert.Equal("25", Text("LoveRateText"));
            // The comment, speed, forecast and advice all come from row 4, column 9 of their
            // tables for this pair of inputs.
            Assert.Equal(Comment(DBUtil.loveCommentTable[4, 9]), Text("CommentText"));
            Assert.Equal((DBUtil.maturityTable[4, 9], DBUtil.troubleWindTable[4, 9]), (Text("SpeedText"), Text("ForecastText")));
            Assert.Equal(("45", "35", "17"), (Text("MyNumberText", "EnthusiasmBar"), Text("MyNumberText", "LeaderBar"), Text("MyNumberText", "BedBar")));
            // The left heart is the male one and the right the female, matching self male and
            // partner female.
            Assert.Equal(("HeartMale", "HeartFemale"), (App.Find("LeftHeart").GetComponent<Image>().sprite.name, App.Find("RightHeart").GetComponent<Image>().sprite.name));
            App.Do("click AdviceButton", "wait 1");
            Assert.Equal(DBUtil.loveHelpTable[4, 9], Text("AdviceText"));
            App.Do("click AdviceOkButton", "wait 1");
            // Offline, saving shows the internet popup instead of going on.
            App.Online = false;
            App.Do("click SaveButton");
            Until(() => On("InternetPopup"), "the internet popup");
            App.Online = true;
            App.Do("click InternetOkButton", "wait 1", "click SaveButton");
            Until(() => On("ConfirmAdButton"), "the ad button");
            // In the normal title mode the save popup offers the ad button, not OK, and nothing
            // has been stored yet.
            Assert.False(On("ConfirmOkButton"));
            Assert.False(ResultDataManager.IsResultDatasExist());
            App.Do("click ConfirmAdButton");
            Until(() => App.Loaded("RegisterScene"), "the register scene");
            // The result is stored only after the ad button, with its rate of 25.
            Assert.Equal(25, ResultDataManager.GetNewestResultData().loveRate);
        }

        [Fact]
        public void RegisterNamesTheResultInTheSaveFile()
        {
            ToRegister();
            Assert.Contains("RegisterButton [disabled]", App.Show());
            // With no name typed after the command's space, the register button stays disabled.
            App.Do("type NameInput ");
            Assert.Contains("RegisterButton [disabled]", App.Show());
            App.Do("type NameInput Hana");
            Assert.Contains("RegisterButton [pressable]", App.Show());
            App.Do("click RegisterButton");
            Until(() => App.Loaded("ResultScene") && !App.Loaded("RegisterScene"), "the result");
            // The name reaches the newest result, the stored input value and the save file.
            Assert.Equal("Hana", ResultDataManager.GetNewestResultData().nameData);
            Assert.Equal("Hana", InputDataValue.GetNameValue(InputDataValue.GetValue()));
            Assert.Contains("\"Hana\"", File.ReadAllText(SaveFile));
        }

        [Fact]
        public void ContinueModeShowsTheChosenResultAtOnce()
        {
            ResultData r = RuleTests.Result(42, 2);
            r.loveComment = DBUtil.loveCommentTable[2, 3];
            Saved(r);
            Title();
            App.Do("click ListButton");
            Until(() => App.Loaded("ListScene") && !Masked, "the list");
            // Tapping a list row opens that result in the result scene.
            App.Do("tap SwipeSurface");
            Until(() => App.Loaded("ResultScene") && !App.Loaded("ListScene"), "the result");
            // A tenth of a second is run before the texts are read; the saved result's rate and
            // comment then show with no reveal wait.
            App.Do("wait 0.1");
            Assert.Equal(("42", Comment(r.loveComment)), (Text("LoveRateText"), Text("CommentText")));
            // In continue mode the list, next and share groups show and the save group is hidden.
            Assert.True(On("ResultListGroup") && On("NextGroup") && On("SnsGroup") && !On("SaveGroup") && !Masked);
            App.Do("click ResultInfoButton");
            Assert.True(On("ResultInfoPopup"));
            App.Do("click ResultInfoCloseButton");
            Assert.False(On("ResultInfoPopup"));
            App.Do("click TwitterButton", "wait 1");
            Assert.True(On("SnsPopup"));
            Assert.Contains("open URL https://twitter.com/login?lang=ja", App.Do("click PopupTwitterButton", "wait 1"));
            App.Do("click SnsCloseButton", "wait 1", "click ListButton");
            Until(() => App.Loaded("ListScene") && !App.Loaded("ResultScene"), "the list");
        }

        [Fact]
        public void ListSortsLocksSwipesAndDeletes()
        {
            ResultData swiped = RuleTests.Result(90, 2);
            // In both list tests the result with the larger second Result argument comes first in
            // registration order, so the list opens as 70, 90, 50.
            Saved(RuleTests.Result(50, 1, true), RuleTests.Result(70, 3), swiped);
            Title();
            App.Do("click ListButton");
            Until(() => App.Loaded("ListScene") && !Masked, "the list");
            Assert.Equal(new[] { "70%", "90%", "50%" }, Texts("ScoreText"));
            Assert.Equal(("3", "1", "4"), (Text("NumText"), Text("LockText"), Text("LockMaxText")));
            // Each sort click moves on: match order (by rate) first, then only the locked row,
            // then back.
            App.Do("click SortButton", "wait 1");
            Assert.Equal(new[] { "90%", "70%", "50%" }, Texts("ScoreText"));
            App.Do("click SortButton", "wait 1");
            Assert.Equal(new[] { "50%" }, Texts("ScoreText"));
            // Locking through the list makes two locked results, and the save file shows both.
            App.Do("click SortButton", "wait 1", "click UnlockButton#1", "wait 1");
            Assert.Equal("2", Text("LockText"));
            Assert.Equal(2, Regex.Matches(File.ReadAllText(SaveFile), "\"isLock\"\\s*:\\s*true").Count);
            App.Do("drag SwipeSurface -90 0");
            // A 90-unit left drag on a row's swipe surface opens its delete group.
            Assert.True(App.Find("SwipeSurface").GetComponentInParent<ListItemView>().DeleteGroupShow);
            App.Do("click DeleteButton", "wait 1.5");
            Assert.Equal(new[] { "70%", "50%" }, Texts("ScoreText"));
            Assert.Equal("2", Text("NumText"));
            // The deleted result's id no longer appears in the save file.
            Assert.DoesNotMatch("\"id\"\\s*:\\s*" + swiped.id + "\\b", File.ReadAllText(SaveFile));
        }

        private static void ToMarriage()
        {
            App.Do("click MarriageButton");
            // The marriage scene is loaded under the name MariageScene, as written.
            Until(() => App.Loaded("MariageScene") && On("FirstPopup") && On("PickerOkButton") && !Masked, "the first marriage popup");
        }

        private static List<(string younger, string older)> Pairs()
        {
            // Each child of the list content is one pair; its younger and older texts are read as
            // strings.
            Transform content = Under(App.Find<MariageView>().transform, "Content");
            return Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i))
                .Select(t => (Under(t, "YoungerText").GetComponent<Text>().text, Under(t, "OlderText").GetComponent<Text>().text)).ToList();
        }

        [Fact]
        public void MarriageGivesRateCommentAndPartnerPairs()
        {
            Saved(RuleTests.Result(42, 2));
            Title();
            // Offline, the marriage button shows the internet popup; back online, OK continues to
            // the first popup.
            App.Online = false;
            App.Do("click MarriageButton");
            Until(() => On("InternetPopup"), "the internet popup");
            App.Online = true;
            App.Do("click InternetOkButton");
            Until(() => On("FirstPopup") && On("PickerOkButton") && !Masked, "the first popup");
            // The first popup's picker starts at 1990.
            Assert.Equal("1990", Text("YearText"));
            Pick(new DateTime(1995, 6, 15));
            App.Do("click FirstPopupOkButton");
            Until(() => On("TitleButton") && !Masked, "the partner list");
            Assert.Equal("15", Text("RateText"));
            Assert.StartsWith("あなたのあらゆる全力を受け入れてくれる配偶者", Text("CommentText"));
            List<(string, string)> pairs = Pairs();
            Assert.Equal(300, pairs.Count);
            // For 1995-06-15 the first pair is the nearest dates on either side, 06-21 and 06-11,
            // and the list holds 300 pairs.
            Assert.Equal(("1995-06-21", "1995-06-11"), pairs[0]);
            Assert.Equal(("2003-08-28", "1987-04-04"), pairs[299]);
            Assert.Equal(300, Commands.Active().Count(g => g.name.StartsWith("MariageListItem")));
        }

        [Fact]
        public void MarriageListPairsTheNearestOlderAndYoungerPartnersLeavingOutTheDateItself()
        {
            Saved(RuleTests.Result(42, 2));
            Title(true);
            ToMarriage();
            // OnDateEdit sets the date directly, avoiding the picker's 1920 lower bound.
            App.Find<MariageView>().OnDateEdit(new DateTime(1906, 3, 5));
            App.Do("click FirstPopupOkButton");
            Until(() => On("TitleButton") && !Masked, "the partner list");
            List<(string, string)> pairs = Pairs();
            // Only 225 pairs fit here: the last older date is 1900-01-05, near the start of the
            // table.
            Assert.Equal(225, pairs.Count);
            Assert.Equal(("1906-03-15", "1906-02-23"), pairs[0]);
            Assert.Equal(("1912-05-02", "1900-01-05"), pairs[224]);
            // A date near the table's start gives fewer than ten pairs: all of them show.
            App.Do("click DateButton");
            Until(() => On("PickerOkButton") && !Masked, "the date picker");
            App.Do("click PickerOkButton", "wait 1");
            App.Find<MariageView>().OnDateEdit(new DateTime(1900, 1, 25));
            // In editor mode the confirm popup has an OK button, so no ad is needed to change the
            // date.
            App.Do("click InputButton", "click ConfirmOkButton");
            Until(() => Pairs().Count < 10 && !Masked, "the short partner list");
            // From 1900-01-25 only two pairs exist, and the list shows exactly those two items.
            Assert.Equal(new[] { ("1900-01-26", "1900-01-16"), ("1900-02-05", "1900-01-06") }, Pairs());
            Assert.Equal(2, Commands.Active().Count(g => g.name.StartsWith("MariageListItem")));
        }

        [Fact]
        public void MainSceneOpensPopupsAndSwitchesScenes()
        {
            Saved(RuleTests.Result(42, 2));
            Title(true);
            ToMarriage();
            App.Do("click FirstPopupOkButton");
            Until(() => On("TitleButton") && !Masked, "the partner list");
            App.Do("click TitleButton");
            Until(() => App.Loaded("MainScene") && !App.Loaded("MariageScene"), "the main scene");
            App.Do("click InfoButton");
            Assert.True(On("InfoPopup"));
            // Closing the info popup and opening the share popup leaves only the share popup up.
            App.Do("click InfoCloseButton", "click LineButton");
            Assert.True(On("SnsPopup") && !On("InfoPopup"));
            App.Do("click SnsCloseButton", "click ListButton");
            Until(() => App.Loaded("ListScene") && !App.Loaded("MainScene"), "the list");
        }

        [Fact]
        public void SavingWritesJsonKeepsOutMalformedFilesAndDeletes()
        {
            ResultData r = Saved(RuleTests.Result(42, 2));
            Title();
            App.Do("click ListButton");
            Until(() => App.Loaded("ListScene") && !Masked, "the list");
            App.Do("click UnlockButton", "wait 1");
            string json = File.ReadAllText(SaveFile);
            Assert.Matches("\"isLock\"\\s*:\\s*true", json);
            // A truncated save file is written and loaded; the data in memory is kept, still the
            // single locked result.
            File.WriteAllText(SaveFile, "{\"resultDatas\": [");
            SaveFileManager.Load();
            Assert.True(ResultDataManager.GetResultDatas().Single().isLock);
            File.WriteAllText(SaveFile, json);
            // Restoring the earlier JSON and loading gives back the same result id.
            SaveFileManager.Load();
            Assert.Equal(r.id, ResultDataManager.GetResultDatas().Single().id);
            Title();
            // Deleting data from the title removes both the file and the stored results.
            App.Do("click InfoButton", "wait 1", "click DeleteDataButton", "wait 2");
            Assert.False(File.Exists(SaveFile));
            Assert.False(ResultDataManager.IsResultDatasExist());
        }

        [Fact]
        public void DataTestScriptLogsItsValue()
        {
            GameObject go = new GameObject("DataTest");
            go.AddComponent<DataTestScript>();
            App.Do("wait 0.1");
            UnityEngine.Object.Destroy(go);
            // The last non-empty log line must end in 100, with an optional carriage return before
            // the line break.
            Assert.Matches("(^|\\s)100\\r?$", App.Log().Split('\n').Last(l => l.Trim().Length > 0));
        }

        [Fact]
        public void AdButtonsShowWhenLoadedRewardAndReload()
        {
            Saved(RuleTests.Result(42, 2));
            Title();
            // If an interstitial is already loaded it is shown first, so the button check below
            // waits for a fresh load.
            if (AdstirInterstitial.CanShow(2))
            {
                AdstirInterstitial.Show(2); // an ad loaded on an earlier visit: the button would show at once
                App.Do("wait 0.5");
            }
            App.Do("click ListButton");
            bool hidden = false;
            // hidden latches true once the list is loaded without the button, so the wait ends
            // only when the button appears afterwards, from a load during this visit.
            Until(() => (hidden |= App.Loaded("ListScene") && !On("InterstitialButton")) && On("InterstitialButton"), "the loaded interstitial");
            Assert.True(AdstirInterstitial.CanShow(2));
            App.Do("click InterstitialButton");
            Until(() => !On("InterstitialButton"), "the interstitial playing");
            // After the ad plays, the next one loads and the button comes back.
            Until(() => On("InterstitialButton"), "the next interstitial");
            int logged = App.Log().Length;
            App.Do("pause", "wait 0.1");
            // Only the log written after the pause is checked: it must have a pause entry followed
            // by a resume.
            Assert.Matches("AndroidPause[\\s\\S]*AndroidResume", App.Log().Substring(logged));
            // The next visit finds that ad still ready: no load event comes, and the button shows.
            Title();
            App.Do("click ListButton");
            Until(() => App.Loaded("ListScene") && !Masked, "the list again");
            Assert.True(On("InterstitialButton"));
            // So does the marriage ad button on the second visit, with the ad loaded after the first one closed.
            for (int visit = 0; visit < 2; visit++)
            {
                Title();
                ToMarriage();
                App.Do("click FirstPopupOkButton");
                Until(() => On("TitleButton") && !Masked, "the partner list");
                // Without picking a date the partner list uses the default 1990 date, which gives
                // a rate of 34.
                Assert.Equal("34", Text("RateText"));
                App.Do("click DateButton");
                Until(() => On("PickerOkButton") && !Masked, "the date picker");
                Pick(new DateTime(1995, 6, 15));
                App.Do("click InputButton");
                Until(() => On("ConfirmAdButton"), "the marriage ad button");
                Assert.False(On("ConfirmOkButton"));
                App.Do("click ConfirmAdButton");
                // After the rewarded ad, the new date's fortune shows: rate 15 and the same pairs
                // as in the marriage test.
                Until(() => Text("RateText") == "15" && !Masked, "the rewarded marriage fortune");
                Assert.Equal(("1995-06-21", "1995-06-11"), Pairs()[0]);
                Assert.Equal(300, Pairs().Count);
            }
        }

        [Fact]
        public void PickerDemoSwitchesScenesAndFillsItsPickers()
        {
            // The demo runs as a separate player process on its own data folder, started in the
            // PickerDemo scene, with its input and output redirected.
            ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Player.dll") + "\" --data \"" + Path.Combine(App.Data, "demo") + "\" --scene PickerDemo")
            {
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
            };
            using (Process p = Process.Start(start))
            {
                // Closing standard input after the commands lets the process read them all and
                // quit.
                p.StandardInput.Write("wait 0.1\nshow\nclick MassiveDemo\nwait 0.1\nshow\nquit\n");
                p.StandardInput.Close();
                // Each "show" output begins with "scenes: ", so screens[1] is the first screen and
                // screens[2] the one after the switch; the button for the current scene is
                // disabled.
                string[] screens = p.StandardOutput.ReadToEnd().Split("scenes: ");
                // WaitForExit gives the process up to 30 seconds.
                Assert.True(p.WaitForExit(30000));
                Assert.Matches("^CustomSkinDemo\n[\\s\\S]* CustomSkinDemo \\[disabled\\][\\s\\S]* MassiveDemo \\[pressable\\]", screens[1]);
                Assert.Matches("^MassiveDemo\n[\\s\\S]* CustomSkinDemo \\[pressable\\][\\s\\S]* MassiveDemo \\[disabled\\]", screens[2]);
            }

            // The demo scenes themselves, loaded beside the app (PickerDemoController would replace it).
            string[] demos = { "CustomSkinDemo", "MassiveDemo", "FlagDemo" };
            foreach (string demo in demos)
            {
                // Additive loading adds the demo scenes beside the app's own scene instead of
                // replacing it.
                UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(demo, UnityEngine.SceneManagement.LoadSceneMode.Additive);
            }
            try
            {
                // StringPicker, IndexPicker, CountryPicker and LabelColumn1 are driven here before
                // their contents are read.
                App.Do("wait 0.2", "pick StringPicker 3", "click GotoItem500", "click GotoJapan", "pick LabelColumn1 5", "wait 0.2");
                Transform content = Under(App.Find("StringPicker").transform, "Content");
                List<Text> items = Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i).GetComponent<Text>()).ToList();
                Assert.Equal(new[] { "Apple", "Banana", "Cherry", "Grape", "Lemon", "Melon", "Orange", "Peach" }, items.Select(t => t.text));
                // Item 3 has a different style (bold and italic) and colour from the rest.
                Assert.Equal((FontStyle.Italic, FontStyle.BoldAndItalic, FontStyle.Italic), (items[0].fontStyle, items[3].fontStyle, items[4].fontStyle));
                Assert.All(items[3].vertexColors, c => Assert.Equal((1f, 0.8f, 0.2f), (c.r, (float)Math.Round(c.g, 2), (float)Math.Round(c.b, 2))));
                RectTransform tile = (RectTransform)Under(App.Find("StringPicker").transform, "Background");
                // The background tile follows the content's scroll modulo 100, so it repeats every
                // 100 units; the values are compared to three decimal places.
                Assert.Equal(((RectTransform)content).anchoredPosition.y % 100f, tile.anchoredPosition.y, 3);
                Assert.Equal(800f, tile.sizeDelta.y);
                Assert.Equal(("Item500", "Japan", "Item1-5"), (Center("IndexPicker"), Center("CountryPicker"), Center("LabelColumn1")));
                Transform flags = Under(App.Find("FlagPicker").transform, "Content");
                // Only active flag rows whose sprite name equals the row's name are kept, giving
                // five countries.
                Assert.Equal(new[] { "Brazil", "Canada", "France", "Japan", "Kenya" }, Enumerable.Range(0, flags.childCount).Select(i => flags.GetChild(i))
                    .Where(t => t.gameObject.activeSelf && Under(t, "Flag").GetComponent<Image>().sprite.name == t.name).Select(t => Under(t, "Name").GetComponent<Text>().text));
            }
            finally
            {
                foreach (string demo in demos)
                {
                    // The demo scenes are unloaded even when an assertion fails, so later tests
                    // see only the app.
                    UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(demo);
                }
                App.Do("wait 0.1");
            }
        }

        private static string Center(string column)
        {
            // The text under the column's selected item, the entry shown at its centre.
            return App.Find(column).GetComponent<MassivePickerScrollRect>().selectedItem.GetComponentInChildren<Text>().text;
        }

        [Fact]
        public void TallScreensUseTheIphoneXLayoutAndTapsShowTheTouchEffect()
        {
            // A 1125 by 2436 screen counts as tall; the finally block restores 750 by 1334 for the
            // later tests.
            EngineHost.SetScreen(1125, 2436);
            try
            {
                Saved();
                Title();
                Assert.True(On("iPhoneXTitleBackground") && !On("TitleBackground"));
                // On the tall screen the title canvas matches width and height at 0.3.
                Assert.Equal(0.3f, App.Find("TitleCanvas").GetComponent<CanvasScaler>().matchWidthOrHeight);
                GameObject touch = Under(App.Find<TouchPointer>().transform, "TouchEffect(Clone)").gameObject;
                // The touch effect is switched off first, so the check below can show that the tap
                // turned it on.
                touch.SetActive(false);
                App.Do("tap TitleLogo");
                Assert.True(touch.activeSelf);
                App.Do("click InfoButton");
                // Clicking the info button adds a sound effect object under the sound controller,
                // while the menu music keeps playing.
                Assert.NotNull(Under(App.Find<SoundController>().transform, "SE SoundSE_2"));
                Assert.Contains("music: MainMenuBGM", App.Show());
            }
            finally
            {
                EngineHost.SetScreen(750, 1334);
            }
        }
    }
}
