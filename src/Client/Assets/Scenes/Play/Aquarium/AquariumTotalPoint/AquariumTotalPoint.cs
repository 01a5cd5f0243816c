/*
 * Shows the aquarium point total as right-aligned text at x = centre minus 30. It slides to y -290
 * to show and to y -360 to hide over 0.5 s. The Immediate methods jump there instead, after
 * dropping any running slide so it cannot move the text afterwards.
 */
using UnityEngine;

public class AquariumTotalPoint
{
    private SETextMesh_Play txtAquariumTotalPoint;

    public AquariumTotalPoint()
    {
        txtAquariumTotalPoint = SETextMesh_Play.CreateTextMeshPlay( BF2Global.shared.GetCurrentGUICustum(), 404040100 );
        txtAquariumTotalPoint.SetRightCenterAlignment();
        txtAquariumTotalPoint.SetPosition( new Vector2( ( BF2Screen.center.x - 30.0f ), -290.0f ) );
    }

    public void SetAquariumTotalPoint( ulong aquariumTotalPoint )
	{
        // "n0" adds group separators and no decimals; for example, 1234567 becomes "1,234,567"
        // under a culture that groups with commas.
        txtAquariumTotalPoint.textMesh.SetText( BF2Table.shared.GetElement_STRING( 404040100 ).AppendFormat( 0, aquariumTotalPoint.ToString( "n0" ) ) );
	}

    public void ShowAquariumTotalPoint()
    {
        PlayObjectTransitionPosition.CreateTransition( txtAquariumTotalPoint, new Vector2( ( BF2Screen.center.x - 30.0f ), -290.0f ), 0.5f );
    }

    public void HideAquariumTotalPoint()
    {
        PlayObjectTransitionPosition.CreateTransition( txtAquariumTotalPoint, new Vector2( ( BF2Screen.center.x - 30.0f ), -360.0f ), 0.5f );
    }

    public void ShowAquariumTotalPointImmediate()
    {
        if( PlayObjectTransitionManager.shared.IsContain( txtAquariumTotalPoint ) == true )
        {
            PlayObjectTransitionManager.shared.Remove( txtAquariumTotalPoint );
        }
        txtAquariumTotalPoint.SetPosition( ( BF2Screen.center.x - 30.0f ), -290.0f );
    }

    public void HideAquariumTotalPointImmediate()
    {
        if( PlayObjectTransitionManager.shared.IsContain( txtAquariumTotalPoint ) == true )
        {
            PlayObjectTransitionManager.shared.Remove( txtAquariumTotalPoint );
        }
        txtAquariumTotalPoint.SetPosition( ( BF2Screen.center.x - 30.0f ), -360.0f );
    }
}
