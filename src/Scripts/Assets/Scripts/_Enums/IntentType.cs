/*
 * Intent icons in blocks spaced 20 apart: damage from 0, heal 20, swap 40, mana 60, other 80 and
 * misc 100, then statuses from 150, fields from 170 and their removals.
 */
using UnityEngine;

public enum IntentType
{
    // Normal values
    Damage_1_2 = 0,
    Damage_3_6 = 1,
    Damage_7_10 = 2,
    Damage_11_15 = 3,
    Damage_16_20 = 4,
    Damage_21 = 5,
    Damage_Death = 6,


    Heal_1_4 = 20,
    Heal_5_10 = 21,
    Heal_11_20 = 22,
    Heal_21 = 23,


    Swap_Sides = 40,
    Swap_Right = 41,
    Swap_Left = 42,
    Swap_Mass = 43,

    // Any sort of intent to affect what your mana bar is like
    Mana_Generate = 60,
    Mana_Consume = 61,
    Mana_Randomize = 62,
    Mana_Modify = 63,

    Other_Resurrect = 80,
    Other_MaxHealth = 81,
    Other_MaxHealth_Alt = 82,
    Other_Spawn = 83,
    Other_Transform_Instument = 84,
    Other_Refresh = 85,
    Other_Exhaust = 86,
    Other_RestoreMovement = 87,
    Other_LoseMovement = 88,
    Other_CharExhausted = 89,
    Other_CharRecover = 90,
    Other_CharSwapExhausted = 91,
    Other_CharSwapRecover = 92,

    Misc = 100,
    Misc_Hidden = 101,
    Misc_State_Stand = 102,
    Misc_State_Sit = 103,
    Misc_Additional = 104,


    // Negative status effects (150-170)
    Status_Frail = 150,
    Status_Ruptured,
    Status_Cursed,
    Status_Gutted,
    Status_Linked,
    Status_Spotlight,
    Status_Focused,
    Status_OilSlicked,
    Status_DivineProtection,

    // Slot Status Effects
    Field_Constricted = 170,
    Field_Shield,
    Field_Fire,

    // Remove a negative status
    Rem_Status_Frail = 190,
    Rem_Status_Ruptured,
    Rem_Status_Cursed,
    Rem_Status_Gutted,
    Rem_Status_Linked,
    Rem_Status_Spotlight,
    Rem_Status_Focused,
    Rem_Status_OilSlicked,
    Rem_Status_DivineProtection,

    Rem_Field_Constricted = 210,
    Rem_Field_Shield,
    Rem_Field_Fire,
}
