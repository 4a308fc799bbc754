using UnityEngine;

/// <summary>
/// The girls of the battle (the scene's CharBehaviour objects): their actions, being hit, reviving,
/// and the energy that drains while a stage runs.
/// </summary>
public class GirlManager
{
    private static GirlManager instance = null;

    public static GirlManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GirlManager();
            }
            return instance;
        }
    }

    /// <summary>
    /// Stars the equipped pet needs for its skill to work in the battle: the top row of the pets'
    /// star tables (PetStar_*).
    /// </summary>
    public static int petStarLimit = 2;

    public GameObject[] Girls = new GameObject[0];

    private bool autoReduceEnergy;

    /// <summary>
    /// Finds the girls of the scene just loaded.
    /// </summary>
    public void Init()
    {
        CharBehaviour[] chars = Object.FindObjectsOfType<CharBehaviour>();
        Girls = new GameObject[chars.Length];
        for (int i = 0; i < chars.Length; i++)
        {
            Girls[i] = chars[i].gameObject;
        }
        autoReduceEnergy = false;
    }

    public bool IsAutoReduceEnergy()
    {
        return autoReduceEnergy;
    }

    public void StartAutoReduceEnergy()
    {
        autoReduceEnergy = true;
    }

    public void AttacksWithoutExchange(int girlIdx, string action)
    {
        if (girlIdx < 0 || girlIdx >= Girls.Length)
        {
            return;
        }
        SpineActionController.Play(action, Girls[girlIdx]);
    }

    public void BeAttackEffect()
    {
        PlayAll("hurt");
    }

    public void ResetAttacker()
    {
        PlayAll("run1");
    }

    public void PlayGirlReviveAnimation()
    {
        PlayAll("revive");
    }

    public void PlayPetAnimation(PetAnimationType type)
    {
        Debug.Log("GirlManager>> pet plays " + type);
    }

    private void PlayAll(string action)
    {
        foreach (GameObject girl in Girls)
        {
            if (girl != null)
            {
                SpineActionController.Play(action, girl);
            }
        }
    }
}
