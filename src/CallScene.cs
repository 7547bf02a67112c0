/*
 * Enumerates two scene values, Login and Hall, with no other data.
 */
using UnityEngine;

public enum CallScene
{
    Login,
    Hall
}
