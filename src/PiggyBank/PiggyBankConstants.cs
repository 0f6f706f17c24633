/*
 * Localization keys for the piggy bank title, descriptions and full state, names of two coin fly
 * effects, and the sound played when coins are added.
 */
using UnityEngine;

namespace PiggyBank
{
    public class PiggyBankConstants
    {
        public const string LOCALIZATION_PIGGY_BANK_TITLE = "PiggyBank.Title";
        public const string LOCALIZATION_PIGGY_BANK_DESCRIPTION = "PiggyBank.Description";
        public const string LOCALIZATION_PIGGY_BANK_FULL_DESCRIPTION = "PiggyBank.FullDescription";

        public const string LOCALIZATION_PIGGY_BANK_FULL = "PiggyBank.Full";

        public const string FLY_EFFECT_MATCH3_NAME = "PiggyBanvelraNixCoinsSimpleEffect";
        public const string FLY_EFFECT_ZOO_NAME = "PiggyBankCoinsSimpleEffect";

        public const string AUDIO_COINS_ADD = "coin_add";
    }
}
