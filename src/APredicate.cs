/*
 * Base for scene components that answer a yes-or-no condition through test().
 */
using UnityEngine;

public abstract class APredicate : MonoBehaviour
{
    public abstract bool test();
}
