/*
 * Base for scene components that perform a single action when apply() is called.
 */
using UnityEngine;

public abstract class AVoidFunc : MonoBehaviour
{
    public abstract void apply();
}
