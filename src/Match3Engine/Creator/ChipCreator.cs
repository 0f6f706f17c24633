/*
 * Builds a new chip of a requested ChipType through FieldAssistant, using grid (-1, -1) and the
 * origin where those arguments exist. It returns null for unlisted types, or when a gated type may
 * not be produced. Strawberry, IceMushroom and HeartDrop ask the JuiceMiniLogic on the session
 * logic object whether generation is allowed, and report each creation back to it. The position
 * overload calls the main method and moves the result.
 */
using Match3Level;
using UnityEngine;

namespace Match3Engine.Creator
{
    public static class ChipCreator
    {
        /// <summary>
        /// Looked up on the first GetChip call and kept for all later calls because the field is
        /// static; the gated cases need it to be found.
        /// </summary>
        private static JuiceMiniLogic _juiceMiniLogic;
        public static Chip GetChip(Constants.ChipType type)
        {
            if (_juiceMiniLogic == null)
            {
                _juiceMiniLogic = SessionAssistant.logic.gameObject.GetComponent<JuiceMiniLogic>();
            }
            switch (type)
            {
                case Constants.ChipType.Cherry:
                case Constants.ChipType.Apple:
                case Constants.ChipType.Bilberry:
                case Constants.ChipType.Lemon:
                case Constants.ChipType.Grape:
                case Constants.ChipType.Raspberry:
                case Constants.ChipType.Water:
                    return FieldAssistant.main.GetNewSimpleChip(-1, -1, Vector3.zero, (int)type, 0, 0, true);
                case Constants.ChipType.Nut:
                    return FieldAssistant.main.GetNewAcorn(-1, -1, Vector3.zero, 0, 0, false);
                case Constants.ChipType.Bomb_R0:
                    return FieldAssistant.main.GetNewBombByRadius(Vector3.zero, 0);
                case Constants.ChipType.Bomb_R1:
                    return FieldAssistant.main.GetNewBombByRadius(Vector3.zero, 1);
                case Constants.ChipType.Bomb_R2:
                    return FieldAssistant.main.GetNewBombByRadius(Vector3.zero, 2);
                case Constants.ChipType.Bomb_R3:
                    return FieldAssistant.main.GetNewBombByRadius(Vector3.zero, 3);
                case Constants.ChipType.Rainbow:
                    return FieldAssistant.main.GetNewRainbow(-1, -1, Vector3.zero, true, 0);
                case Constants.ChipType.Strawberry:
                    // The creation is reported with AddBornCount only after the chip exists; when
                    // CanIGenerate is false, nothing is built and null is returned.
                    if (_juiceMiniLogic.CanIGenerate)
                    {
                        var newChip = FieldAssistant.main.GetNewJuice(-1, -1, Vector3.zero, 0, true);
                        _juiceMiniLogic.AddBornCount();
                        return newChip;
                    }
                    return null;
                case Constants.ChipType.IceMushroom:
                    if (_juiceMiniLogic.CanIGenerate)
                    {
                        var newMushroom = FieldAssistant.main.GetNewIceMushroom(null, Vector3.zero);
                        _juiceMiniLogic.AddBornCount();
                        return newMushroom;
                    }
                    return null;
                case Constants.ChipType.IceChestnut:
                    return FieldAssistant.main.GetNewIceChestnut(null, Vector3.zero);
                case Constants.ChipType.ColoredUmbrella:
                    // The color num comes from a random entry of fieldData.fruits; the int form of
                    // Random.Range excludes its upper bound, so indices run from 0 to Length - 1
                    // and the array must not be empty.
                    var num = FieldAssistant.main.fieldData.fruits[Random.Range(0, FieldAssistant.main.fieldData.fruits.Length)].num;
                    return FieldAssistant.main.GetNewColoredUmbrella(2, num, 0, Vector3.zero);
                case Constants.ChipType.Hazelnut:
                    // The start level is clamped into 1..3, so 0 becomes 1 and 5 becomes 3.
                    var newHanzel = FieldAssistant.main.GetNewHazelnut(Mathf.Clamp(
                                                                       FieldAssistant.main.fieldData.hazelnutSettings.startLevel,
                                                                       1, 3), 0, Vector3.zero);
                    return newHanzel;
                case Constants.ChipType.HeartDrop:
                    if (_juiceMiniLogic.CanIGenerate)
                    {
                        var newHeartDrop = FieldAssistant.main.GetNewHeartDrop(Vector3.zero);
                        _juiceMiniLogic.AddBornCount();
                        return newHeartDrop;
                    }
                    return null;
                case Constants.ChipType.ColorBox:
                    var colorBoxNum = FieldAssistant.main.fieldData.fruits[Random.Range(0, FieldAssistant.main.fieldData.fruits.Length)].num;
                    return FieldAssistant.main.GetNewColorBox(2, colorBoxNum, 0, Vector3.zero);
                case Constants.ChipType.DragonRocket:
                    var dragonRocketColor = FieldAssistant.main.fieldData.fruits[Random.Range(0, FieldAssistant.main.fieldData.fruits.Length)].num;
                    return FieldAssistant.main.GetNewDragonRocket(dragonRocketColor, Vector3.zero);
                case Constants.ChipType.Jam:
                    var jam = FieldAssistant.main.GetNewSimpleChip(-1, -1, Vector3.zero, (int)type, 0, 0, true);
                    return jam;
                // Any type not listed above yields null.
                default:
                    return null;
            }
        }

        /// <summary>
        /// Passes through a null from GetChip unchanged, and sets the position only on a created
        /// chip.
        /// </summary>
        public static Chip GetChip(Constants.ChipType type, Vector3 position)
        {
            var chip = GetChip(type);
            if (chip)
            {
                chip.transform.position = position;
            }
            return chip;
        }
    }
}
