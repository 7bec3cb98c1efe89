/*
 * Picking this object opens the archives panel, but only when none is open, and zooms the shared
 * ProCamera2D camera toward the object. The pan-and-zoom component is looked up on the first pick
 * and then cached. The panel is created under the first UI root, and the zoom is clamped to that
 * component's size limits. Follow smoothing is turned off, and the pan target is moved onto this
 * object.
 */
using UnityEngine;

public class RoomArchives : PickableObject
{
    [SerializeField]
    private BoxCollider _boxCollider;

    private Panel_RoomArchives _Panel_RoomArchives = null;

    private Com.LuisPedroFonseca.ProCamera2D.ProCamera2DPanAndZoom _panAndZoom;

    protected override void OnPick()
    {
        // Skipped while a panel exists; Unity's null comparison lets a destroyed panel be opened
        // again.
        if (_Panel_RoomArchives == null)
        {
            if (_panAndZoom == null)
                _panAndZoom = Com.LuisPedroFonseca.ProCamera2D.ProCamera2D.Instance.GetComponent<Com.LuisPedroFonseca.ProCamera2D.ProCamera2DPanAndZoom>();

            _Panel_RoomArchives = NGUITools.AddChild(UIRoot.list[0].gameObject, SingleTon<ResourceManager>.Instance.LoadUIPrefab("Panel_RoomArchives"))
                                     .GetComponent<Panel_RoomArchives>();
            _Panel_RoomArchives.SetWorldPos(_panAndZoom.PanTarget, Com.LuisPedroFonseca.ProCamera2D.ProCamera2D.Instance.ScreenSizeInWorldCoordinates.y / 2f);



            float zoomAmount = -1000f;

            float currentCamSize = Com.LuisPedroFonseca.ProCamera2D.ProCamera2D.Instance.ScreenSizeInWorldCoordinates.y / 2f + zoomAmount;
            float camMinSize = _panAndZoom.InitialCamSize / _panAndZoom.MaxZoomInAmount;
            float camMaxSize = _panAndZoom.MaxZoomOutAmount * _panAndZoom.InitialCamSize;
            // Clamp example: half-height 600 and minimum 300 give 600 - 1000 = -400 < 300, so
            // zoomAmount becomes -1000 + 700 = -300, landing exactly on 300.
            if (currentCamSize + 0 < camMinSize)
            {
                zoomAmount -= (currentCamSize - camMinSize);
            }
            else if (currentCamSize + 0 > camMaxSize)
            {
                zoomAmount -= (currentCamSize - camMaxSize);
            }

            Com.LuisPedroFonseca.ProCamera2D.ProCamera2D.Instance.HorizontalFollowSmoothness = 0;
            Com.LuisPedroFonseca.ProCamera2D.ProCamera2D.Instance.VerticalFollowSmoothness = 0;

            Com.LuisPedroFonseca.ProCamera2D.ProCamera2D.Instance.Zoom(zoomAmount, 0f, Com.LuisPedroFonseca.ProCamera2D.EaseType.EaseInOut);

            _panAndZoom.PanTarget.position = transform.position;
        }
    }
}
