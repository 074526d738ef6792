/*
 * An empty behaviour with no fields or methods.
 */
using UnityEngine;

public class Sentences : MonoBehaviour
{
}
