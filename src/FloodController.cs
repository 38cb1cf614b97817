using UnityEngine;

public class FloodController : MonoBehaviour
{

    [SerializeField]
    private SpriteMask baseMask;
    [SerializeField]
    private SpriteMask midMask;
    [SerializeField]
    private SpriteMask deepMask;
    void Update()
    {

    //we get the level of the water on a scale from 0 to 1
    float waterLevel = BattleController.Instance.currentWaterLevel / BattleController.Instance.maxWaterLevel;


    //alpha cutoff is the movement the SpriteMask does
    baseMask.alphaCutoff = waterLevel;

    //5/10 of the water lag from the base mask for mid mask
    float midOffset = 0.5f;
    // The mid mask starts at -0.5 and reaches 1 with the base mask, e.g. at 0.5 the cutoff is
    // 0.25.
    midMask.alphaCutoff = waterLevel - midOffset + (waterLevel * midOffset);

    //8/10 of the water lag from the base mask for deep mask
    float deepOffset = 0.8f;
    // The deep mask starts at -0.8 and likewise reaches 1 at full water, e.g. at 0.5 the cutoff is
    // 0.1.
    deepMask.alphaCutoff = waterLevel - deepOffset + (waterLevel * deepOffset);


    }
}
