/*
 * Checks that player progress outlives a restart and that inventory changes reach the on-screen
 * slot at once. Each test builds the menu or the Generic scene, changes cash, revive packs,
 * missions or inventory, then reads back from PlayerPrefs, a restarted Generic or a slot. The Slot
 * helper builds that slot, and it must be built after Generic so the slot can find the inventory.
 */
using System.Linq;
using Belderix.Enum;
using Belderix.Inventory;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Example.SceneKit;

namespace Game.Tests
{
    /// <summary>Save data: Generic's cash, XP and revive packs, GameData's missions, InventoryDetail in PlayerPrefs.</summary>
    public class SaveDataTests : GameTest
    {
        /// <summary>
        /// Builds an Inventory parent whose first child is a plain "Other slot" and whose second is
        /// the slot under test. The slot's button starts non-interactable and its image clear, so
        /// later asserts can see the inventory switch them on.
        /// </summary>
        private static InventoryItem Slot(InventoryType type)
        {
            InventoryItem slot = null;
            Host.Build(() =>
            {
                Transform bag = Make("Inventory").transform;
                Make("Other slot", bag);
                slot = Make<InventoryItem>("Slot", bag).Set("type", type).Fill();
                slot.Add<Button>().interactable = false;
                slot.Add<Image>().color = Color.clear;
            });
            return slot;
        }

        [Fact]
        public void CashPacksProgressAndInventoryComeBackAfterARestart()
        {
            MenuTests.Menu();
            Generic generic = Generic.Instance;
            Assert.Equal(100, generic.Cash);
            // The balance was 100 and the test expects 500 after the restart, so assigning Cash
            // adds to it; RevivePack adds the same way, 2 then -1 leaving 1.
            generic.Cash = 400;
            generic.RevivePack = 2;
            generic.RevivePack = -1;
            generic.gameData.MissionCompleted(1);
            generic.ivDetail.getCurrentDetail(InventoryType.AR).Purchased();
            generic.ivDetail.PickItem(InventoryType.Health, 3);

            MenuTests.Restart();
            generic = Generic.Instance;
            Assert.Equal(500, generic.Cash);
            Assert.Equal(1, generic.RevivePack);
            // Clearing mission 1 unlocks mission 2.
            Assert.Equal(2, generic.GetUnlockMission);
            Details ar = generic.ivDetail.getCurrentDetail(InventoryType.AR);
            Assert.True(ar.purchased && ar.picked);
            // Buying AR also picks it, with an amount of 1.
            Assert.Equal(1f, ar.amount);
            // Health starts at 1, so picking 3 gives 4.
            Assert.Equal(4f, generic.ivDetail.getCurrentDetail(InventoryType.Health).amount);
            Assert.Empty(Host.Exceptions);
        }

        /// <summary>
        /// Case 2 clears an older mission and keeps 2, and case 3 clears mission 3 and stays at 3,
        /// so only the newest mission advances the unlock.
        /// </summary>
        [Theory]
        [InlineData(1, 1, 2)]
        [InlineData(2, 1, 2)]
        [InlineData(3, 3, 3)]
        public void ClearingTheNewestMissionUnlocksTheNextUpToTheLast(int unlocked, int cleared, int expected)
        {
            PlayerPrefs.SetInt("UnlockedMission", unlocked);
            MenuTests.Menu();
            Generic.Instance.gameData.MissionCompleted(cleared);

            Assert.Equal(expected, PlayerPrefs.GetInt("UnlockedMission"));
            Assert.Equal(expected, Generic.Instance.GetUnlockMission);
        }

        [Fact]
        public void AFreshInventoryOwnsTheDefaultsAndSavesOnExit()
        {
            Host.Build(Scenes.MakeGeneric);
            InventoryDetail iv = Generic.Instance.ivDetail;
            Details knife = iv.getCurrentDetail(InventoryType.Knife), ar = iv.getCurrentDetail(InventoryType.AR), health = iv.getCurrentDetail(InventoryType.Health);
            Assert.True(knife.purchased && knife.picked);
            Assert.False(ar.purchased || ar.picked);
            Assert.True(health.picked && !health.purchased);

            // The saved ARAmount is expected to stay 0 even after this, since AR is neither bought
            // nor picked.
            ar.amount = 5;
            // Destroying the component triggers the save the asserts below read.
            Object.Destroy(iv);
            Assert.Equal(new[] { 1, 0, 0, 0, 1 }, new[] { "Knife", "AR", "ARAmount", "Health", "HealthAmount" }.Select(PlayerPrefs.GetInt));
        }

        [Fact]
        public void PickUseAndDropShowInTheInventorySlot()
        {
            Host.Build(Scenes.MakeGeneric);
            InventoryDetail iv = Generic.Instance.ivDetail;
            InventoryItem slot = Slot(InventoryType.LockKey);
            Assert.False(slot.gameObject.activeSelf);

            iv.PickItem(InventoryType.LockKey, 2);
            Assert.True(slot.gameObject.activeSelf && slot.GetComponent<Button>().interactable);
            // Picking moves the slot in front of "Other slot".
            Assert.Equal(0, slot.transform.GetSiblingIndex());
            Assert.Equal(Color.white, slot.GetComponent<Image>().color);
            // The count is shown as two padded digits.
            Assert.Equal("02", slot.Get<Text>("countText").text);

            iv.UseItem(InventoryType.LockKey, 1);
            Assert.Equal("01", slot.Get<Text>("countText").text);
            // Using 3 with only 1 left is expected to show "00", not a negative count.
            iv.UseItem(InventoryType.LockKey, 3);
            Assert.Equal("00", slot.Get<Text>("countText").text);
            iv.DropItem(InventoryType.LockKey);
            Assert.False(slot.gameObject.activeSelf);
        }

        [Fact]
        public void APurchasedItemIsSavedAndShownInTheInventoryAtOnce()
        {
            Host.Build(Scenes.MakeGeneric);
            Generic.Instance.ivDetail.getCurrentDetail(InventoryType.AR).Purchased();
            Assert.Equal(1, PlayerPrefs.GetInt("AR"));
            // The slot is built after the purchase, so it reads its state from the inventory when
            // it starts.
            Assert.True(Slot(InventoryType.AR).gameObject.activeSelf);
        }
    }
}
