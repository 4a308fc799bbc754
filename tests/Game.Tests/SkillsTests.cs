/*
 * Tests pet skills in battle. EnterWithPet inserts a PetInfo row and sets the user's petId, starts
 * at home, optionally overrides the pet's skill id, and then enters a stage either directly
 * through StageBattleComponent or through song select, returning once the music runs. The tests
 * then press at set music times or let notes pass, and read GameKernel counts, hit points and
 * score. Several tests add skill 2 through SkillManager so every note counts as a perfect without
 * a press.
 */
using System.Collections.Generic;
using cn.bmob.api;
using FormulaBase;
using GameLogic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The equipped pet's skill in the battle (PetSkill_Base: skill 1 turns greats into perfects for
    // 10 s, skill 2 turns misses into perfects, skill 5 heals 20 on every tenth combo, skill 6 gives
    // 1.5 times the score at the result, skills 8 and 9 raise the hit points by 50 and to 1.2 times).
    public class SkillsTests
    {
        // A returning player with pet 401001 (skill 1, or the given skill) equipped at these stars, in
        // stage 1 (notes at 3, 5, 7 and 9 s of music; stage 20: ten notes every 0.5 s from 3 s; 0: the
        // first song of chapter 1 started from the chapter list, stage 1 too) with the music running.
        static void EnterWithPet(int stars, int skillId = 0, uint stage = 1)
        {
            // "Starts" holds the star count; all six parts are then marked as bought and equipped.
            Dictionary<string, object> pet = new Dictionary<string, object> { { "userName", "device-1" }, { "id", 401001L }, { "Starts", (long)stars } };
            for (int i = 1; i <= 6; i++)
            {
                pet["BuyPart" + i] = 1L;
                pet["EqpPart" + i] = 1L;
            }
            BmobStore.Current.Insert("PetInfo", pet);
            World.ReturningPlayer();
            // Equips the pet on the first user row before StartAtHome loads it.
            BmobStore.Current.Table("_User")[0]["petId"] = 401001L;
            // SongManager's fields are static, so they are set here rather than left over from a
            // previous test.
            SongManager.chapterSongId = 0;
            SongManager.difficultyType = DifficultyType.Easy;
            SongManager.ModeChapterId = 1;
            SongManager.isGoto = false;
            World.StartAtHome();
            if (skillId != 0)
            {
                // The override comes after StartAtHome, once PetManager holds the pet's info.
                PetManager.Instance.GetPetInfoWithId(401001).PetSkillId = skillId;
            }
            if (stage == 0)
            {
                Songs.OpenSongSelect(DifficultyType.Easy, 1);
                Songs.Click(UnityEngine.Object.FindObjectOfType<InterfaceButtons>(), "StartGameBtn");
            }
            else
            {
                StageBattleComponent.Instance.SetStageId(stage);
                StageBattleComponent.Instance.SetStageMode(StageMode.Free, -1);
                StageBattleComponent.Instance.Enter(stage);
            }
            Assert.True(FrameLoop.RunUntil(() => GameGlobal.gGameMusic.IsRunning(), 10f));
        }

        // Presses about 0.13 s before the note at 3 s (the press counts in the next frame): a great
        // by the note's ranges (perfect within 0.10 s).
        static void PressEarly()
        {
            Assert.True(FrameLoop.RunUntil(() => GameGlobal.gGameMusic.GetMusicTime() >= 2.83m, 10f));
            Input.PressKey(KeyCode.Space);
            // Step runs the frame in which the press is taken.
            FrameLoop.Step();
        }

        /// <summary>
        /// Static so the static listener methods can count events.
        /// </summary>
        static int greats;

        static int misses;

        static void CountGreat(UEvent e)
        {
            greats++;
        }

        static void CountMiss(UEvent e)
        {
            misses++;
        }

        [Fact]
        public void APetAtItsTopStarTurnsAGreatIntoAPerfect()
        {
            using (new World())
            {
                EnterWithPet(2);
                greats = 0;
                misses = 0;
                // Listeners are added after entering and removed right after the press, so only
                // this press's conversions are counted.
                EventProtocol.dispatcher.addEventListener(EventName.FIGHT_GREAT_TO_PERFEC, CountGreat);
                EventProtocol.dispatcher.addEventListener(EventName.FIGHT_MISS_TO_PERFEC, CountMiss);
                PressEarly();
                EventProtocol.dispatcher.removeEventListener(EventName.FIGHT_GREAT_TO_PERFEC, CountGreat);
                EventProtocol.dispatcher.removeEventListener(EventName.FIGHT_MISS_TO_PERFEC, CountMiss);
                // The early press would be a great, but the skill turned it into a perfect and
                // raised one great-to-perfect event.
                Assert.Equal(1, GameKernel.Instance.GetWholePerfect());
                Assert.Equal(0, GameKernel.Instance.GetWholeGreat());
                Assert.Equal(1, greats);
                Assert.Equal(0, misses);
                // Misses stay misses.
                Assert.True(FrameLoop.RunUntil(() => GameGlobal.gGameMusic.GetMusicTime() >= 6m, 10f));
                // The note at 5 s passed unhit: hp fell from 100 to 90, so one miss costs 10.
                Assert.Equal(90f, BattleRoleAttributeComponent.Instance.GetHp());
                Assert.Equal("", string.Join("\n", FrameLoop.Errors));
            }
        }

        [Fact]
        public void APetBelowItsTopStarHasNoSkill()
        {
            using (new World())
            {
                // One star below the top, so the same early press stays a great.
                EnterWithPet(1);
                PressEarly();
                Assert.Equal(0, GameKernel.Instance.GetWholePerfect());
                Assert.Equal(1, GameKernel.Instance.GetWholeGreat());
            }
        }

        [Fact]
        public void AMissToPerfectSkillTakesThePassingNotesAsPerfects()
        {
            using (new World())
            {
                EnterWithPet(1);
                // Skill 2 makes all four stage 1 notes perfects at 100 each, for 400 points, and
                // hp stays at 100.
                SkillManager.getInstance().addSkill(2);
                Assert.True(FrameLoop.RunUntil(() => StageBattleComponent.Instance.IsGameEnd(), 20f));
                Assert.Equal(4, GameKernel.Instance.GetWholePerfect());
                Assert.Equal(0, GameKernel.Instance.GetWholeMiss());
                Assert.Equal(100f, BattleRoleAttributeComponent.Instance.GetHp());
                Assert.Equal(400, GameKernel.Instance.GetWholeScore());
            }
        }

        [Fact]
        public void AComboSkillHealsOnEveryTenthCombo()
        {
            using (new World())
            {
                // Stage 20 has ten notes. Hp drops to 50 and is still 50 after nine perfects; the
                // tenth combo heals 20, to 70.
                EnterWithPet(2, 5, 20);
                SkillManager.getInstance().addSkill(2);
                BattleRoleAttributeComponent.Instance.AddHp(-50);
                Assert.True(FrameLoop.RunUntil(() => GameKernel.Instance.GetWholePerfect() == 9, 10f));
                Assert.Equal(50f, BattleRoleAttributeComponent.Instance.GetHp());
                Assert.True(FrameLoop.RunUntil(() => StageBattleComponent.Instance.IsGameEnd(), 10f));
                Assert.Equal(10, GameKernel.Instance.GetMaxCombo());
                Assert.Equal(70f, BattleRoleAttributeComponent.Instance.GetHp());
            }
        }

        [Fact]
        public void AScoreSkillRaisesTheScoreAtTheResult()
        {
            using (new World())
            {
                // Four perfects give 400 during play; at the result skill 6 multiplies this by 1.5
                // to 600, which the success panel shows after 6 s.
                EnterWithPet(2, 6, 0);
                SkillManager.getInstance().addSkill(2);
                Assert.True(FrameLoop.RunUntil(() => GameKernel.Instance.GetWholePerfect() == 4, 10f));
                Assert.Equal(400, GameKernel.Instance.GetWholeScore());
                Assert.True(FrameLoop.RunUntil(() => StageBattleComponent.Instance.IsGameEnd(), 10f));
                Assert.Equal(600, GameKernel.Instance.GetWholeScore());
                FrameLoop.Run(6f);
                Assert.Equal("", string.Join("\n", FrameLoop.Errors));
                Assert.Equal("600", Songs.Text(SuccessPanel.Instance, "Info/Score"));
            }
        }

        // The market's pet row (8: pet 401001 for 300 coins) gives the pet, which the pet screen equips.
        [Fact]
        public void ThePetIsBoughtInTheMarketAndEquipped()
        {
            using (new World())
            {
                // 500 coins minus the pet's 300 leaves 200.
                Home.Enter(500, 0);
                DevelopEngine.MonoSingleton<UIManager>.Instance.SetVisible("UIScene_Market", true);
                FrameLoop.Run(0.5f);
                Home.Click("_UIManager/UIScene_Market/PanelContainer/CommodityContainer/Scroll View/Grid/8/Cost_Button");
                Assert.True(FrameLoop.RunUntil(() => BmobStore.Current.Table("PetInfo").Count == 1, 5f));
                Assert.Equal(200, Home.User.coin);

                // A new object with ShowPet receives OnClick, which opens the pet screen whose
                // equip button is clicked next.
                new GameObject("ShowPet", typeof(ShowPet)).SendMessage("OnClick");
                FrameLoop.Run(1f);
                Home.Click("_UIManager/UIScene_Pet/PanelContainer/PetsContainer/_eqpButton");
                FrameLoop.Run(1f);
                Assert.Equal(401001, Home.User.petId);
            }
        }

        /// <summary>
        /// Skill 8 adds 50 for 150 and skill 9 multiplies by 1.2 for 120; the bar starts full, and
        /// the note passed at 3 s takes 10.
        /// </summary>
        [Theory]
        [InlineData(8, 150f)]
        [InlineData(9, 120f)]
        public void AHitPointSkillStartsTheGirlWithMore(int skillId, float full)
        {
            using (new World())
            {
                EnterWithPet(2, skillId);
                // Compared to 3 decimal places, since 100 × 1.2 is computed in float.
                Assert.Equal(full, BattleRoleAttributeComponent.Instance.GetMaxHp(), 3);
                Assert.Equal(full, BattleRoleAttributeComponent.Instance.GetHp(), 3);
                Assert.Equal(1f, FightMenuPanel.Instance.hpBar.value, 3);
                // The note at 3 s passes unhit.
                Assert.True(FrameLoop.RunUntil(() => GameGlobal.gGameMusic.GetMusicTime() >= 4m, 10f));
                Assert.Equal(full - 10f, BattleRoleAttributeComponent.Instance.GetHp(), 3);
            }
        }
    }
}
