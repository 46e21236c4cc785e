/*
 * Replaces the game's lord-party spawn routine with a Harmony prefix that builds the party itself,
 * using troop counts from SubModule.Settings. If settings were never loaded, the original routine
 * runs instead. Otherwise the prefix creates and configures the party, raises the
 * lord-party-spawned event, hands the party back as the result, and skips the original.
 */
using System.Reflection;
using HarmonyLib;
using Helpers;
using TaleWorlds.CampaignSystem;
using TaleWorlds.Core;

namespace PartyFixes
{
    [HarmonyPatch(typeof(MobilePartyHelper), "SpawnLordPartyInternal")]
    public class SpawnLordPartyInternalPatch
    {
        private static bool Prefix(ref MobileParty __result, Hero hero, TaleWorlds.Library.Vec2 position, float spawnRadius, Settlement spawnSettlement)
        {
            // A null Settings means settings.json was missing or unreadable, so returning true
            // lets the game's own spawn logic run unchanged.
            if (SubModule.Settings == null) return true;
            // The id joins the character's StringId with the count of parties created so far:
            // StringId "h" with 2 parties gives "h_2", and the counter then becomes 3.
            MobileParty mobileParty = MBObjectManager.Instance.CreateObject<MobileParty>(hero.CharacterObject.StringId + "_" + hero.NumberOfCreatedParties.ToString());
            hero.NumberOfCreatedParties++;
            mobileParty.AddElementToMemberRoster(hero.CharacterObject, 1, true);
            // The new-game count applies while the campaign is starting up; the respawn count
            // applies afterwards.
            int lordTroopNumber = Campaign.Current.GameStarted ? SubModule.Settings.LordsRespawnWithTroopNumber : SubModule.Settings.NewGameStartLordTroopNumber;
            // The player and the player's clan always get zero troops, whatever the settings say.
            int troopNumber = (hero == Hero.MainHero || hero.Clan == Clan.PlayerClan) ? 0 : lordTroopNumber;
            TaleWorlds.Localization.TextObject partyName = MobilePartyHelper.GeneratePartyName(hero.CharacterObject);
            mobileParty.InitializeMobileParty(partyName, hero.Clan.DefaultPartyTemplate, position, spawnRadius, 0f, MobileParty.PartyTypeEnum.Lord, troopNumber);
            mobileParty.Party.Owner = hero;
            mobileParty.IsLordParty = true;
            mobileParty.Party.Visuals.SetMapIconAsDirty();
            if (spawnSettlement != null) mobileParty.SetMoveGoToSettlement(spawnSettlement);
            // Valor raises aggressiveness and Mercy lowers it: Valor 2 and Mercy 1 give 0.9 + 0.2
            // - 0.05 = 1.05.
            mobileParty.Aggressiveness = 0.9f + 0.1f * hero.GetTraitLevel(DefaultTraits.Valor) - 0.05f * hero.GetTraitLevel(DefaultTraits.Mercy);
            hero.PassedTimeAtHomeSettlement = (int)(MBRandom.RandomFloat * 100.0);
            if (spawnSettlement != null)
            {
                mobileParty.Ai.SetAIState(AIState.Idle, null);
                mobileParty.SetMoveGoToSettlement(spawnSettlement);
            }
            // The event method is found by name through reflection, including non-public methods.
            // If it is not found, the event is skipped.
            MethodInfo method = CampaignEventDispatcher.Instance.GetType().GetMethod("OnLordPartySpawned", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
            if (method != null)
            {
                method.Invoke(CampaignEventDispatcher.Instance, new object[] { mobileParty });
            }
            __result = mobileParty;
            // Returning false makes Harmony skip the original method, so __result must already
            // hold the new party.
            return false;
        }
    }
}
