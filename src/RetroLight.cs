/*
 * Empty MonoBehaviour base that RectLight extends.
 */
using UnityEngine;

public class RetroLight : MonoBehaviour
{
}
