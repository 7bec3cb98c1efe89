/*
 * Scans the animator's parameters for an exact name match, returning true on the first match and
 * false if there is none.
 */
using UnityEngine;

public static class Extensions
{
    public static bool IsAnimatorParameter(this Animator animator, string name)
    {
        foreach (AnimatorControllerParameter parameter in animator.parameters)
        {
            if (parameter.name == name)
                return true;
        }
        return false;
    }
}
