/*
 * Holds chase settings: a target, a chasing flag and a fear radius, with no behaviour of its own.
 */
using Pathfinding;
using UnityEngine;

public class EnemyAI : MonoBehaviour
{

    public GameObject target;

    public bool chasing=false;

    public float increasingFearRadius = 20.0f;

}
