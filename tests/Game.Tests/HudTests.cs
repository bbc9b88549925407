/*
 * Drives the gameplay HUD, the dialog pop-ups and the reward screen through their public calls and
 * button onClick events, then checks what they show after simulated frames and seconds. Each test
 * subscribes to the static events it expects, advances time with Host, removes its handlers and
 * ends by asserting that Host recorded no exceptions.
 */
using System.Collections.Generic;
using Belderix;
using Belderix.Controller;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.CareerTests;

namespace Game.Tests
{
    /// <summary>The gameplay HUD, dialogs and reward screen.</summary>
    public class HudTests : GameTest
    {
        [Fact]
        public void HudSwitchesPanelsRunsTimersAndShowsMessagesAndHints()
        {
            Play();
            GamePlayUI ui = UI;
            // Opening Inventory and then calling ActiveUI with no type must leave Player showing
            // and Inventory hidden, so the call without an argument goes back to the Player panel
            // rather than keeping the last one.
            ui.ActiveUI(GamePlayUI.Type.Inventory);
            ui.ActiveUI();
            Assert.True(Panel(GamePlayUI.Type.Player).activeSelf);
            Assert.False(Panel(GamePlayUI.Type.Inventory).activeSelf);

            // The states list keeps the order in which TimerEvent fires, and the method group
            // states.Add serves as the Timer delegate.
            var states = new List<GamePlayUI.TimerState>();
            GamePlayUI.Timer record = states.Add;
            GamePlayUI.TimerEvent += record;
            ui.StartTimer(2f);
            // The 2 s timer has 2 − 0.9 = 1.1 s left, which shows as the whole second "00 : 01".
            Host.RunSeconds(0.9f);
            Assert.Equal("00 : 01", ui.Get<Text>("timerText").text);
            // By 2.1 s the first timer has completed, and the second is stopped before it ends, so
            // the expected list has one Continue before each timer's end rather than one per
            // frame.
            Host.RunSeconds(1.2f);
            ui.StartTimer(5f);
            ui.StopTimer();
            Host.Frame();
            GamePlayUI.TimerEvent -= record;
            Assert.Equal(new[] { GamePlayUI.TimerState.Continue, GamePlayUI.TimerState.Completed, GamePlayUI.TimerState.Continue, GamePlayUI.TimerState.Stop }, states);
            Assert.False(ui.Get<GameObject>("TimerObject").activeSelf);

            // The padded title and text check that the message is trimmed before it is shown.
            ui.ShowMessage(" Key ", " Find the key ");
            Assert.Equal("Find the key", ui.Get<Text>("msgText").text);
            // The box must close by itself within about ten seconds of being shown.
            Host.RunSeconds(10.1f);
            Assert.False(ui.Get<GameObject>("msgBox").activeSelf);

            int clicks = 0;
            GamePlayUI.ButtonClick click = () => clicks++;
            GamePlayUI.onClick += click;
            // After the click the generic button stays active, and the handler counts exactly one
            // onClick.
            ui.ShowButton(null, true);
            ui.OnGenericButtonClick();
            GamePlayUI.onClick -= click;
            Assert.Equal(1, clicks);
            Assert.True(ui.Get<Button>("genericButton").gameObject.activeSelf);

            ui.ShowReloadHint(true);
            Assert.True(ui.Get<GameObject>("reloadHints").activeSelf);
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void DialogPopUpsRaiseYesAndNoAndTheMissionCallHangsUpByItself()
        {
            Dialog dialog = null;
            Host.Build(() =>
            {
                // Each pop-up gets a Panel as its first child, which the test later reads as child
                // 0 to follow its slide, and a Label under the positive button so that button's
                // caption can be read.
                dialog = SceneKit.Make<Dialog>("Dialog").Fill();
                foreach (string box in new[] { "smallPopUp", "largePopUp", "missionCall" })
                {
                    MessageBox popUp = dialog.Get<MessageBox>(box);
                    SceneKit.Make<RectTransform>("Panel", popUp.transform).SetAsFirstSibling();
                    SceneKit.Make<Text>("Label", popUp.positiveButton.transform);
                }
            });
            int yes = 0, no = 0;
            Dialog.ButtonClick onYes = () => yes++, onNo = () => no++;
            Dialog.YesButton += onYes;
            Dialog.NoButton += onNo;

            // A null negative label must hide the negative button of the large pop-up.
            dialog.Show("Congrats", "OK", null, "Well done");
            MessageBox large = dialog.Get<MessageBox>("largePopUp");
            Assert.Equal("OK", large.positiveButton.GetComponentInChildren<Text>().text);
            Assert.False(large.negativeButton.gameObject.activeSelf);
            Host.Frame();
            // Both buttons are invoked directly, the hidden one included, so each of YesButton and
            // NoButton is counted once and the pop-up closes.
            large.positiveButton.onClick.Invoke();
            large.negativeButton.onClick.Invoke();
            Assert.Equal((1, 1), (yes, no));
            Assert.False(large.gameObject.activeSelf);

            dialog.ShowMissionCall("Call", "Reach the roof", 2f);
            MessageBox call = dialog.Get<MessageBox>("missionCall");
            // At 1.5 s into a 2 s call the panel sits at anchored zero, which the test takes as on
            // screen; by 4.5 s the call has ended by itself and raised NoButton, so no goes from 1
            // to 2.
            Host.RunSeconds(1.5f);
            Assert.Equal(Vector2.zero, call.transform.GetChild(0).GetComponent<RectTransform>().anchoredPosition);
            Host.RunSeconds(3f);
            Assert.Equal(2, no);
            Assert.False(call.gameObject.activeSelf);
            // Hanging up just before the call's own time ends it once.
            dialog.ShowMissionCall("Call", "Reach the roof", 2f);
            Host.RunSeconds(1.9f);
            dialog.EndPhoneCall();
            // Hanging up at 1.9 s and then letting the call's own 2 s pass must raise NoButton
            // once, so no goes from 2 to 3, not to 4.
            Host.RunSeconds(3f);
            Assert.Equal(3, no);
            Assert.False(call.gameObject.activeSelf);

            dialog.ShowHints("Hint", "Use cover");
            Assert.Equal("Use cover", dialog.Get<MessageBox>("smallPopUp").instructionText.text);
            // A second hint gets its own ten seconds.
            RectTransform hint = dialog.Get<MessageBox>("smallPopUp").transform.GetChild(0).GetComponent<RectTransform>();
            // The second hint comes at 6 s; at 11 s the panel is still at zero, which the first
            // hint's ten seconds alone would not give, and at 16.5 s it has moved to y 1500.
            Host.RunSeconds(6f);
            dialog.ShowHints("Hint", "Reload");
            Host.RunSeconds(5f);
            Assert.Equal(Vector2.zero, hint.anchoredPosition);
            Host.RunSeconds(5.5f);
            Assert.Equal(1500f, hint.anchoredPosition.y);
            Dialog.YesButton -= onYes;
            Dialog.NoButton -= onNo;
            Assert.Empty(Host.Exceptions);
        }

        [Fact]
        public void RewardScreenShowsItsItemsAndClearsThemOnClose()
        {
            // The screen's list and item collection are set by hand, and the item is registered as
            // a prefab so the screen can copy it into ItemsList.
            RewardScreen screen = SceneKit.Make<RewardScreen>("Rewards");
            screen.ItemsList = SceneKit.Make<RectTransform>("List", screen.transform);
            screen.rewardItems = new List<RewardItem>();
            RewardItem item = SceneKit.Make<RectTransform>("Item").gameObject.AddComponent<RewardItem>().Fill();
            item.SetDetails("Grenade", null);
            item.gameObject.AddComponent<Image>();
            Host.MakePrefab(item.gameObject);
            // AddItem is not public, so it is reached through Call.
            screen.Call("AddItem", item);

            // Two seconds after ShowRewardItems, the copy in ItemsList must carry the name given
            // by SetDetails.
            screen.ShowRewardItems();
            Host.RunSeconds(2f);
            RewardItem shown = screen.ItemsList.GetComponentInChildren<RewardItem>();
            Assert.Equal("Grenade", shown.itemName.text);

            screen.Close();
            // Unity destroys objects at the end of the frame, so a Frame runs before the check;
            // the true argument makes the search include inactive children.
            Host.Frame();
            Assert.Null(screen.ItemsList.GetComponentInChildren<RewardItem>(true));
            Assert.False(screen.gameObject.activeSelf);
            Assert.Empty(Host.Exceptions);
        }
    }
}
