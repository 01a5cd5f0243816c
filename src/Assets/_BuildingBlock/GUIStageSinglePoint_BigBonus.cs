/// <summary>
/// Holds a centred text mesh created inactive under the given parent, plus two public floats this
/// class never sets itself.
/// </summary>
public class GUIStageSinglePoint_BigBonus
{
    public SETextMesh_Play textBigBonus;
    public float fSinglePoint;
    public float fStartDistance;

    public GUIStageSinglePoint_BigBonus(PlayObjectBase parent)
    {
        textBigBonus = SETextMesh_Play.CreateTextMeshPlay(parent, 402050040);
        textBigBonus.SetCenterAlignment();
        textBigBonus.gameObject.SetActive(false);
    }
}
