/*
 * Extends StringArrayAttribute and declares a private list field named namesFormSO.
 */
using System.Collections.Generic;

public class CharacterDialogueNameAttribute : StringArrayAttribute {
    List<string> namesFormSO;
}
