/*
 * Declares an empty class, EquipDate, which holds no data or behavior.
 */
using UnityEngine;

public class EquipDate {
}
