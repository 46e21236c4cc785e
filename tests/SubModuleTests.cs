/*
 * Loads the module with absent, unparsable and partial settings.json files and checks the lord
 * parties spawned after each: their member count, aggressiveness, target, id and whether the spawn
 * event recorded them.
 */
using System;
using System.IO;
using Helpers;
using TaleWorlds.CampaignSystem;
using TaleWorlds.MountAndBlade;
using Xunit;

namespace PartyFixes.Tests
{
    public class SubModuleTests
    {
        /// <summary>
        /// Null deletes settings.json and any other text is written as is; the loaded module must
        /// be a SubModule.
        /// </summary>
        private static void Load(string json)
        {
            string path = Path.Combine(AppContext.BaseDirectory, "settings.json");
            if (json == null) File.Delete(path); else File.WriteAllText(path, json);
            Assert.IsType<SubModule>(Launcher.Load(AppContext.BaseDirectory));
        }

        private static MobileParty Spawn(Hero hero, Settlement town = null) => MobilePartyHelper.SpawnLordPartyInternal(hero, default, 1f, town);

        // Settings and the patch last for the whole process: the cases keep this order.
        [Fact]
        public void SettingsDecideWhichSpawnRunsAndItsTroops()
        {
            Hero lord = Launcher.CreateWorld();
            Load(null);
            Load("{");
            Assert.Null(SubModule.Settings);
            // 6 is the stub's own spawn: the hero plus the template's 5 troops.
            Assert.Equal(6, Spawn(lord).MemberCount);

            // The respawn key is missing, so it counts as 0.
            Load("{\"NewGameStartLordTroopNumber\": 40}");
            var town = new Settlement();
            MobileParty party = Spawn(lord, town);
            // 41 is the 40 configured troops plus the hero; the id ends in 1 because the previous
            // spawn of this lord used number 0.
            Assert.Equal((41, 1.05f, town, "lord_1"), (party.MemberCount, MathF.Round(party.Aggressiveness, 2), party.TargetSettlement, party.StringId));
            Assert.Contains(party, CampaignEventDispatcher.Instance.SpawnedParties);
            Assert.Equal(1, Spawn(new Hero { CharacterObject = new CharacterObject(), Clan = Clan.PlayerClan }).MemberCount);

            Campaign.Current.GameStarted = true;
            party = Spawn(lord);
            Assert.Equal((1, "lord_2", null), (party.MemberCount, party.StringId, party.TargetSettlement));
        }
    }
}
