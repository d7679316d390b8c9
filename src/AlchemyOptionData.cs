using System.Collections.Generic;

/// <summary>
/// One option of an alchemy stone.
/// </summary>
public class AlchemyOptionData
{
	public AlchemyOption Option;
	public float Value;

	public AlchemyOptionData( AlchemyOption _option, float _value )
	{
		Option = _option;
		Value = _value;
	}
}
