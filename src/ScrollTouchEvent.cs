/*
 * Reusable tap detector for one tk2d item, using the same logic as the shop row: a press cancelled
 * by 20 or more units of horizontal movement is treated as a drag, and only an uncancelled release
 * calls the stored callback. Set_OnClickUIItem returns this so the call can be chained.
 */
using UnityEngine;

public class ScrollTouchEvent {
    bool bTouch = false;
    Vector3 touchStartPos = new Vector3();
    // 눌린 오브젝트
    tk2dUIItem btnObj;

    // 터치 이벤트
    event System.Action<tk2dUIItem> OnClickUIItem;
    public ScrollTouchEvent Set_OnClickUIItem(tk2dUIItem _item, System.Action<tk2dUIItem> _del) {
        btnObj = _item;
        _item.OnDown += Touch_Down;
        _item.OnRelease += Touch_Release;
        // Plain assignment, so a later call replaces the earlier callback while the item's down
        // and release subscriptions keep adding up.
        OnClickUIItem = _del;
        return this;
    }
    // Update 에서 실행
    public void Update() {
        // Runs the same drag check as the input-update subscription, so a caller's Update also
        // checks it.
        Touch_Move();
    }

    // 터치 다운
    void Touch_Down() {
        bTouch = true;
        touchStartPos = Input.mousePosition;
        tk2dUIManager.Instance.OnInputUpdate += Touch_Move;
    }
    // 터치 이동
    void Touch_Move() {
        if( bTouch ) {
            float fGap = Mathf.Abs(touchStartPos.x - Input.mousePosition.x);
            if( fGap >= 20.0f ) {
                bTouch = false;
            }
        }
    }
    // 터치업
    void Touch_Release() {
        tk2dUIManager.Instance.OnInputUpdate -= Touch_Move;
        // The callback receives the item passed to Set_OnClickUIItem.
        if( bTouch && OnClickUIItem != null )
            OnClickUIItem(btnObj);
    }
}
