/*
 * Shows a window of grade buttons whose check marks toggle on each tap. Ok hands the whole
 * check-mark object list to the callback given in SetData, so the caller reads which marks are
 * active, and then the window destroys itself.
 */
using System.Collections.Generic;
using UnityEngine;



public class UI_AlchemyGradeSelectWindow : MonoBehaviour
{

    Delegate_GameObjectList selectListDel;


    public List<TextLabel>          TxtGradeSelect;
    public List<GameObject>         ImgCheck;
    public List<tk2dUIItem>         BtnGradeSelect;
    public tk2dUIItem               BtnOk;
    public tk2dUIItem				BtnExit;


    public void SetData(Delegate_GameObjectList _del)
    {
        selectListDel = _del;

        // Label i shows alchemy UI text entry 27 + i, so the first label shows entry 27 and the
        // second shows entry 28.
        for(int i = 0; i < TxtGradeSelect.Count; ++i)
        {
            TxtGradeSelect[i].text = TextData.AlchemyUIText[27 + i];
        }


        for(int i = 0; i < ImgCheck.Count; ++i)
        {
            ImgCheck[i].SetActive(false);
        }


        for(int i = 0; i < BtnGradeSelect.Count; ++i)
        {
            // Handlers are added, not replaced, on each call.
            BtnGradeSelect[i].OnClickUIItem += OnClick_GradeSelect;
        }


        BtnOk.OnClick += OnClick_Ok;
        BtnExit.OnClick += OnClick_Exit;
    }

    private void OnClick_GradeSelect(tk2dUIItem _item)
    {
        for(int i = 0; i < BtnGradeSelect.Count; ++i)
        {
            if(BtnGradeSelect[i] == _item)
            {
                // ImgCheck and BtnGradeSelect are matched by index. Each tap flips the matching
                // mark, so several grades can be checked at once, and a second tap clears a mark.
                ImgCheck[i].SetActive(!ImgCheck[i].activeSelf);
            }
        }
    }

    private void OnClick_Ok()
    {
        if(selectListDel != null)
        {
            // The callback gets the GameObjects rather than indices and reads each one's
            // activeSelf to learn the selection; this happens before OnClick_Exit queues the
            // window's destruction.
            selectListDel(ImgCheck);
        }

        OnClick_Exit();
    }
    private void OnClick_Exit()
    {
        Destroy(gameObject);
    }
}
