using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One row of the alchemy swap window: an option and its value before and after.
/// </summary>
public class AlchemyChangeInfo : MonoBehaviour
{
	public TextMesh TxtOptionName;
	public TextMesh TxtValue;

	public void SetData( AlchemyOption _option, List<float> _values )
	{
		float diff = _values[1] - _values[0];
		gameObject.SetActive( true );
		TxtOptionName.text = UserMain.instance.AlchemyOptionName( _option );
		TxtValue.text = string.Format( TextData.StatInfoText[9], _values[0], _values[1] )
			+ ( diff >= 0 ? TextData.Green( string.Format( TextData.StatInfoText[4], diff ) ) : TextData.UI_Red( diff.ToString() ) );
	}
}
