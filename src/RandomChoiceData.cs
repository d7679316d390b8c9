/// <summary>
/// Read-only holder that pairs a RandomChoiceState with a GetItemData and a multiple count; the
/// constructor sets all three and the properties return them unchanged.
/// </summary>
public class RandomChoiceData
{
    private GetItemData m_ItemData;
    private int m_nMultipleNum;
    private RandomChoiceState m_State;

    public RandomChoiceData(RandomChoiceState _state, GetItemData _itemData, int _multipleNum)
    {
        m_State = _state;
        m_ItemData = _itemData;
        m_nMultipleNum = _multipleNum;
    }

    public GetItemData itemData
    {
        get { return m_ItemData; }
    }

    public int multipleNum
    {
        get { return m_nMultipleNum; }
    }

    public RandomChoiceState state
    {
        get { return m_State; }
    }
}
