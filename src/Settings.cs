/*
 * Holds two troop counts read by JSON name from settings.json; missing entries stay zero.
 */
using Newtonsoft.Json;

namespace PartyFixes
{
    public class Settings
    {
        [JsonProperty("LordsRespawnWithTroopNumber")]
        public int LordsRespawnWithTroopNumber { get; set; }

        [JsonProperty("NewGameStartLordTroopNumber")]
        public int NewGameStartLordTroopNumber { get; set; }
    }
}
