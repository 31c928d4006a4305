using UnityEngine;

/// <summary>
/// The crowd: its crew members are the Animators under it.
/// </summary>
public class crewHandler : MonoBehaviour
{
    public void cheer(int _howMany)
    {
        Animator[] crew = GetComponentsInChildren<Animator>();
        for (int i = 0; i < crew.Length && i < _howMany; i++)
        {
            crew[i].SetBool("cheer", true);
        }
    }
}
