/*
 * An empty behaviour; it holds no state and does nothing.
 */
using UnityEngine;

public class Tip : MonoBehaviour
{
}
