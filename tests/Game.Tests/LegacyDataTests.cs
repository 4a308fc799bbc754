/*
 * Exercises the older account, currency, material and role-level data directly through their
 * manager singletons, with one view test for the main menu's diamond label. Each test runs inside
 * a World and calls FreshAccount again midway, so a value read back after that reload shows that
 * it was saved to and loaded from its file rather than kept in memory.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using FormulaBase;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The older data layer (FormulaHost values saved per file) and the old menu that shows it.
    public class LegacyDataTests
    {
        /// <summary>
        /// Clears Messenger, reloads every FormulaHost from its saved file and initialises the
        /// account, in that order, so the account is built from the hosts just loaded.
        /// </summary>
        static void FreshAccount()
        {
            Messenger.Cleanup();
            FomulaHostManager.Instance.LoadAllHost();
            AccountManagerComponent.Instance.Init();
        }

        [Fact]
        public void DiamondsAreSavedLoadedAndShownOnTheMainMenu()
        {
            using (World world = new World())
            {
                FreshAccount();
                GameObject menu = new GameObject("MainMenuPanel");
                UILabel diamond = new GameObject("Diamond").AddComponent<UILabel>();
                // The object stays inactive until m_Diamond is set, because Unity defers a
                // component's Awake and OnEnable on an inactive GameObject until it is activated,
                // so the panel first runs with its label already assigned.
                menu.SetActive(false);
                MainMenuPanel panel = menu.AddComponent<MainMenuPanel>();
                panel.m_Diamond = diamond;
                menu.SetActive(true);
                Assert.Equal("0", diamond.text);

                Assert.True(AccountManagerComponent.Instance.ChangeDiamond(50));
                Assert.Equal("50", diamond.text);
                // With 50 diamonds held, spending 51 would go below zero, so the change is refused
                // and returns false.
                Assert.False(AccountManagerComponent.Instance.ChangeDiamond(-51));
                Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "FormulaHost", "Account.json")));

                // A second FreshAccount reloads from Account.json, so the 50 read back is the
                // saved value.
                FreshAccount();
                Assert.Equal(50, AccountManagerComponent.Instance.GetDiamond());

                AccountManagerComponent.Instance.DeletePlayerData();
                Assert.Equal(0, AccountManagerComponent.Instance.GetDiamond());
            }
        }

        [Fact]
        public void StaminaStopsAtTheCapUnlessForcedGoldNeverGoesBelowZeroAndCrystalsAreTheAccounts()
        {
            using (World world = new World())
            {
                FreshAccount();
                AccountManagerComponent account = AccountManagerComponent.Instance;
                // Starting from zero, as the final 180 implies (175 + 15 − 10): 175 is accepted,
                // another 10 is refused at the cap (returns 0), a forced 15 goes past it to 190,
                // and spending 10 leaves 180.
                Assert.Equal(1, account.ChangePhysical(175));
                Assert.Equal(0, account.ChangePhysical(10));
                Assert.Equal(1, account.ChangePhysical(15, true));
                Assert.Equal(1, account.ChangePhysical(-10));
                Assert.Equal(180, account.GetPhysical());

                AccountGoldManagerComponent gold = AccountGoldManagerComponent.Instance;
                // From zero gold, spending 1 is refused; after gaining 1500, spending 1501 is also
                // refused, and the reload still reads 1500.
                Assert.False(gold.ChnageMoney(-1));
                Assert.True(gold.ChnageMoney(1500));
                Assert.False(gold.ChnageMoney(-1501));
                FreshAccount();
                Assert.Equal(1500, gold.GetMoney());

                AccountCrystalManagerComponent crystal = AccountCrystalManagerComponent.Instance;
                Assert.True(crystal.GainCrystal(account.GetAccount(), 7));
                Assert.Equal(7, crystal.GetCrystal());
            }
        }

        [Fact]
        public void MaterialsAreKeptAndListedInTheBag()
        {
            using (World world = new World())
            {
                FreshAccount();
                // After the material is created, hosts are reloaded and the bag is initialised, so
                // the list checked next comes from the saved data.
                materialManageComponent.Instance.CreateItem(3);
                FomulaHostManager.Instance.LoadAllHost();
                BagManageComponent.Instance.Init();
                Assert.Single(materialManageComponent.Instance.GetItemList);
                Assert.Equal(3, materialManageComponent.Instance.GetRareType(materialManageComponent.Instance.GetItemList[0]));

                FormulaHost role = RoleManageComponent.Instance.GetRole(2);
                float level = role.GetDynamicDataByKey("LEVEL");
                // LevelUp raises role 2's LEVEL dynamic value by exactly one.
                RoleLevelComponent.Instance.LevelUp(role);
                Assert.Equal(level + 1, role.GetDynamicDataByKey("LEVEL"));
                Assert.NotNull(FomulaHostManager.Instance.GetHostListByFileName("Role"));
            }
        }
    }
}
