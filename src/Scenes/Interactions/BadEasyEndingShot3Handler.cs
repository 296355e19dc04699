/*
 * Sets up and voices the third shot of the ending cinematic, where each surviving party sprite is
 * shown on a slime and its reflection. _slotOrder maps a party index to a display slot, and Awake
 * builds the reverse map. SetUpSlimes fills the slots from PartyMembers, which the ending handler
 * assigns in its Awake. PlaySlimeSound uses the reverse map to play the eating sound only for
 * slots holding a member.
 */
using UnityEngine;

public class BadEasyEndingShot3Handler : MonoBehaviour
{
    #region Inspector Parameters
    [Header("DATA")]
    [Range(0, 3)]
    [SerializeField] private int[] _slotOrder;
    [SerializeField] private GameObject[] _slimes;
    [SerializeField] private SpriteRenderer[] _slimeMembers;
    [SerializeField] private GameObject[] _reflections;
    [SerializeField] private SpriteRenderer[] _reflectionMembers;

    [SerializeField][FMODUnity.EventRef] private string _slimeEat = "";
    #endregion
    #region Attributes
    public Sprite[] PartyMembers { get; set; }

    private int[] _invertedSlotOrder;
    #endregion
    #region Unity Methods
    private void Awake() 
    {
        // Inverts the mapping. With _slotOrder [2, 0, 1] this gives [1, 2, 0], so slot 0 maps back
        // to party index 1. Each entry must be a valid index within the array's own length.
        _invertedSlotOrder = new int[_slotOrder.Length];
        for (int i = 0; i < _slotOrder.Length; i++)
        {
            _invertedSlotOrder[_slotOrder[i]] = i;   
        }
    }
    #endregion
    #region Cinematic Shot 3
    public void SetUpSlimes() 
    {
        if (PartyMembers == null)
        {
            return;
        }

        // Stops at the shorter of the order list and the party. With two survivors, only the slots
        // named by the first two _slotOrder entries are activated. Out-of-range slots are skipped.
        for (int i = 0; i < _slotOrder.Length && i < PartyMembers.Length; i++)
        {
            int order = _slotOrder[i];
            
            if (order < 0 || order >= _slimes.Length || order >= _slimeMembers.Length || order >= _reflections.Length || order >= _reflectionMembers.Length)
            {
                continue;
            }

            _slimes[order].SetActive(true);
            _reflections[order].SetActive(true);

            _slimeMembers[order].sprite = PartyMembers[i];
            _reflectionMembers[order].sprite = PartyMembers[i];
        }
    }
    public void PlaySlimeSound(int id) 
    {
        if (PartyMembers == null)
        {
            return;
        }

        if (id < 0 || id >= _invertedSlotOrder.Length || id >= _slimes.Length)
        {
            return;
        }

        int partyMemberOrder = _invertedSlotOrder[id];
        // A slot whose party index is beyond the survivor count was left hidden by SetUpSlimes, so
        // no sound plays for it.
        if (partyMemberOrder < 0 || partyMemberOrder >= PartyMembers.Length)
        {
            return;
        }

        Vector3 pos = _slimes[id].transform.position;

        FMODUnity.RuntimeManager.PlayOneShot(_slimeEat, pos);
    }
    #endregion
}
