/*
 * Declares an empty MonoBehaviour with no fields or behaviour.
 */
using UnityEngine;
using Framework;
using DG.Tweening;

public class CreateLineTest : MonoBehaviour {
}
