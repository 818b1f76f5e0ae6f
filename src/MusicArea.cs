/*
 * Component carrying only an ESound value in its music field.
 */
using UnityEngine;

public class MusicArea : BaseBehaviour
{
    public ESound music;
}
