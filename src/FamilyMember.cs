using UnityEngine;

/// <summary>
/// A clan member placed in the world. Touching it makes it join (Free); a call from the player
/// makes it follow the player (Follow).
/// </summary>
public class FamilyMember : MonoBehaviour
{
    public int familyNumber;
    public Renderer[] meshRenderers = new Renderer[0];
    public float speed = 12f, followDistance = 5f;

    [HideInInspector] public Constants.FamilyMemberState state = Constants.FamilyMemberState.kFamilyMemberIdle;
    Transform target;

    void Update()
    {
        if (state == Constants.FamilyMemberState.kFamilyMemberFollow && target)
        {
            Vector3 goal = new Vector3(target.position.x, transform.position.y, target.position.z);
            if (Vector3.Distance(transform.position, goal) > followDistance)
            {
                transform.LookAt(goal);
                transform.position = Vector3.MoveTowards(transform.position, goal, speed * Time.deltaTime);
            }
        }
    }

    public void Join()
    {
        state = Constants.FamilyMemberState.kFamilyMemberFree;
        GameController.SharedController().soundManager.PlayClanFoundSound();
        GameController.SharedController().ShowFamilyAlert();
    }

    public void Follow(Transform player)
    {
        target = player;
        state = Constants.FamilyMemberState.kFamilyMemberFollow;
    }
}
