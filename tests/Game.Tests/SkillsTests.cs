using System.Collections.Generic;
using cn.bmob.api;
using FormulaBase;
using GameLogic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The equipped pet's skill in the battle (PetSkill_Base: skill 1 turns greats into perfects for
    // 10 s, skill 2 turns misses into perfects).
    public class SkillsTests
    {
        // A returning player with pet 401001 (skill 1) equipped at these stars, in stage 1 (notes at
        // 3, 5, 7 and 9 s of music) with the music running.
        static void EnterWithPet(int stars)
        {
            Dictionary<string, object> pet = new Dictionary<string, object> { { "userName", "device-1" }, { "id", 401001L }, { "Starts", (long)stars } };
            for (int i = 1; i <= 6; i++)
            {
                pet["BuyPart" + i] = 1L;
                pet["EqpPart" + i] = 1L;
            }
            BmobStore.Current.Insert("PetInfo", pet);
            World.ReturningPlayer();
            BmobStore.Current.Table("_User")[0]["petId"] = 401001L;
            World.StartAtHome();
            StageBattleComponent.Instance.SetStageId(1);
            StageBattleComponent.Instance.SetStageMode(StageMode.Free, -1);
            StageBattleComponent.Instance.Enter(1);
            Assert.True(FrameLoop.RunUntil(() => GameGlobal.gGameMusic.IsRunning(), 10f));
        }

        // Presses about 0.13 s before the note at 3 s (the press counts in the next frame): a great
        // by the note's ranges (perfect within 0.10 s).
        static void PressEarly()
        {
            Assert.True(FrameLoop.RunUntil(() => GameGlobal.gGameMusic.GetMusicTime() >= 2.83m, 10f));
            Input.PressKey(KeyCode.Space);
            FrameLoop.Step();
        }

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
                EventProtocol.dispatcher.addEventListener(EventName.FIGHT_GREAT_TO_PERFEC, CountGreat);
                EventProtocol.dispatcher.addEventListener(EventName.FIGHT_MISS_TO_PERFEC, CountMiss);
                PressEarly();
                EventProtocol.dispatcher.removeEventListener(EventName.FIGHT_GREAT_TO_PERFEC, CountGreat);
                EventProtocol.dispatcher.removeEventListener(EventName.FIGHT_MISS_TO_PERFEC, CountMiss);
                Assert.Equal(1, GameKernel.Instance.GetWholePerfect());
                Assert.Equal(0, GameKernel.Instance.GetWholeGreat());
                Assert.Equal(1, greats);
                Assert.Equal(0, misses);
                // Misses stay misses.
                Assert.True(FrameLoop.RunUntil(() => GameGlobal.gGameMusic.GetMusicTime() >= 6m, 10f));
                Assert.Equal(90f, BattleRoleAttributeComponent.Instance.GetHp());
                Assert.Equal("", string.Join("\n", FrameLoop.Errors));
            }
        }

        [Fact]
        public void APetBelowItsTopStarHasNoSkill()
        {
            using (new World())
            {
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
                SkillManager.getInstance().addSkill(2);
                Assert.True(FrameLoop.RunUntil(() => StageBattleComponent.Instance.IsGameEnd(), 20f));
                Assert.Equal(4, GameKernel.Instance.GetWholePerfect());
                Assert.Equal(0, GameKernel.Instance.GetWholeMiss());
                Assert.Equal(100f, BattleRoleAttributeComponent.Instance.GetHp());
                Assert.Equal(400, GameKernel.Instance.GetWholeScore());
            }
        }
    }
}
