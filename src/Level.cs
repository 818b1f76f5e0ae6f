/*
 * Empty behaviour deriving from BaseBehaviour, adding nothing of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class Level : BaseBehaviour
{
}
