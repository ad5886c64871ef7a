/*
 * Marks its GameObject with a SpecificSignType value.
 */
using UnityEngine;

public class SpecificSign : MonoBehaviour
{
    public SpecificSignType type;
}
