/*
 * Runs when the module loads. It reads settings.json from the folder holding the mod's assembly
 * into the static Settings, then applies every Harmony patch in the assembly. The spawn patch
 * reads Settings on each call.
 */
using Newtonsoft.Json;
using System.IO;
using System.Reflection;
using HarmonyLib;
using TaleWorlds.MountAndBlade;

namespace PartyFixes
{
    public class SubModule : MBSubModuleBase
    {
        public static Settings Settings { get; private set; }

        private static void LoadSettings()
        {
            string modDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string settingsPath = Path.Combine(modDir, "settings.json");
            try
            {
                string json = File.ReadAllText(settingsPath);
                Settings = JsonConvert.DeserializeObject<Settings>(json);
            }
            catch
            {
            }
        }

        protected override void OnSubModuleLoad()
        {
            base.OnSubModuleLoad();
            LoadSettings();
            var harmony = new Harmony("mod.bannerlord.partyfixes");
            harmony.PatchAll();
        }
    }
}
