// Stand-in for the game: the API the mod calls, and a start that loads the module.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using Helpers;
using TaleWorlds.CampaignSystem;
using TaleWorlds.Core;
using TaleWorlds.Library;
using TaleWorlds.Localization;

namespace TaleWorlds.Library { public struct Vec2 { } }

namespace TaleWorlds.Localization { public class TextObject { } }

namespace TaleWorlds.Core
{
    public class MBObjectBase { public string StringId; }

    public class MBObjectManager
    {
        public static MBObjectManager Instance = new();
        /// <summary>
        /// Only sets StringId here; the game's MBObjectManager also registers the new object, which
        /// this stub does not.
        /// </summary>
        public T CreateObject<T>(string id) where T : MBObjectBase, new() => new T { StringId = id };
    }

    public static class MBRandom { public static float RandomFloat => Random.Shared.NextSingle(); }
}

namespace TaleWorlds.CampaignSystem
{
    public enum AIState { Idle }
    public class CharacterObject : MBObjectBase { }
    public class Settlement { }
    public class TraitObject { }
    public class PartyTemplateObject { public int TroopNumber; }
    /// <summary>
    /// Empty in this stub; in the game this marks the party's map icon for redrawing.
    /// </summary>
    public class PartyVisuals { public void SetMapIconAsDirty() { } }
    /// <summary>
    /// Ignores both arguments in this stub, while the game's version changes the party's AI state.
    /// </summary>
    public class MobilePartyAi { public void SetAIState(AIState state, object target) { } }
    public class PartyBase { public Hero Owner; public PartyVisuals Visuals = new(); }
    public class Campaign { public static Campaign Current = new(); public bool GameStarted; }
    public class Clan { public static Clan PlayerClan; public PartyTemplateObject DefaultPartyTemplate; }
    public static class DefaultTraits { public static TraitObject Valor = new(), Mercy = new(); }

    public class CampaignEventDispatcher
    {
        public static CampaignEventDispatcher Instance = new();
        public List<MobileParty> SpawnedParties = new();
        private void OnLordPartySpawned(MobileParty party) => SpawnedParties.Add(party);
    }

    public class Hero
    {
        public static Hero MainHero;
        public CharacterObject CharacterObject;
        public Clan Clan;
        public int NumberOfCreatedParties;
        public float PassedTimeAtHomeSettlement;
        public Dictionary<TraitObject, int> Traits = new();
        public int GetTraitLevel(TraitObject trait) => Traits.GetValueOrDefault(trait);
    }

    public class MobileParty : MBObjectBase
    {
        public enum PartyTypeEnum { Lord }
        public int MemberCount;
        public PartyBase Party = new();
        public MobilePartyAi Ai = new();
        public bool IsLordParty;
        public float Aggressiveness;
        public Settlement TargetSettlement;
        public void AddElementToMemberRoster(CharacterObject character, int count, bool insertAtFront) => MemberCount += count;
        public void InitializeMobileParty(TextObject name, PartyTemplateObject template, Vec2 position, float spawnRadius, float minSpawnRadius, PartyTypeEnum type, int troopNumber) => MemberCount += troopNumber;
        public void SetMoveGoToSettlement(Settlement settlement) => TargetSettlement = settlement;
    }
}

namespace Helpers
{
    public static class MobilePartyHelper
    {
        public static TextObject GeneratePartyName(CharacterObject character) => new();

        // The game's own spawn: the hero and the clan template's troops.
        public static MobileParty SpawnLordPartyInternal(Hero hero, Vec2 position, float spawnRadius, Settlement spawnSettlement) =>
            new() { StringId = hero.CharacterObject.StringId + "_" + hero.NumberOfCreatedParties++, MemberCount = 1 + hero.Clan.DefaultPartyTemplate.TroopNumber };
    }
}

namespace TaleWorlds.MountAndBlade
{
    public class MBSubModuleBase
    {
        protected internal virtual void OnSubModuleLoad() { }
    }

    public static class Launcher
    {
        public static MBSubModuleBase Load(string moduleDir)
        {
            XDocument manifest = XDocument.Load(Path.Combine(moduleDir, "SubModule.xml"));
            string Value(string name) => manifest.Descendants(name).First().Attribute("value").Value;
            var module = (MBSubModuleBase)Assembly.LoadFrom(Path.Combine(moduleDir, Value("DLLName"))).CreateInstance(Value("SubModuleClassType"));
            module.OnSubModuleLoad();
            return module;
        }

        // The player, and a lord of another clan with Valor 2 and Mercy 1.
        public static Hero CreateWorld()
        {
            var template = new PartyTemplateObject { TroopNumber = 5 };
            Clan.PlayerClan = new Clan { DefaultPartyTemplate = template };
            Hero.MainHero = new Hero { CharacterObject = new CharacterObject { StringId = "player" }, Clan = Clan.PlayerClan };
            var lord = new Hero { CharacterObject = new CharacterObject { StringId = "lord" }, Clan = new Clan { DefaultPartyTemplate = template } };
            lord.Traits[DefaultTraits.Valor] = 2;
            lord.Traits[DefaultTraits.Mercy] = 1;
            return lord;
        }

        public static void Main(string[] args)
        {
            Load(args[0]);
            Hero lord = CreateWorld();
            foreach (bool started in new[] { false, true })
            {
                Campaign.Current.GameStarted = started;
                foreach (Hero hero in new[] { lord, Hero.MainHero })
                {
                    MobileParty party = MobilePartyHelper.SpawnLordPartyInternal(hero, default, 1f, new Settlement());
                    Console.WriteLine($"{party.StringId}: {party.MemberCount} men, aggressiveness {party.Aggressiveness:0.##}");
                }
            }
        }
    }
}
