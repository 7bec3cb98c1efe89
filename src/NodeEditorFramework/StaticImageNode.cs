using System.Collections.Generic;
using UnityEngine;

namespace NodeEditorFramework
{
    /// <summary>
    /// 정지 이미지: 정지 이미지 카메라 아래에 그림을 놓고 페이드 인, delete_image 이면 페이드 아웃 뒤 지웁니다.
    /// </summary>
    public class StaticImageNode : Node
    {
        public enum Image_Action
        {
            new_image,
            delete_image,
        }

        private const float FADE_TIME = 0.5f;

        /// <summary>
        /// Static, so it is shared by every node and kept between conversations. Keyed by texture
        /// name; a second image with the same name overwrites the entry.
        /// </summary>
        private static Dictionary<string, GameObject> _dicImage = new Dictionary<string, GameObject>();

        private string _texName;

        public Image_Action image_action;
        public string image_to_delete;
        public Vector2 custom_image_size;
        public APPEAR_EFFECT appear_effect;
        public OFF_EFFECT off_effect;

        public void SetTexName(string texName)
        {
            _texName = texName;
        }

        public override void Run_Node()
        {
            if (image_action == Image_Action.delete_image)
            {
                // The image is removed and the node finished only once the fade message calls
                // back.
                EventSystem.Handler.Broadcast(new EventSystem.Msg.NovelStaticFadeInOut(2, FADE_TIME, () =>
                {
                    GameObject image;
                    // An unknown name removes nothing, but the node still finishes.
                    if (_dicImage.TryGetValue(image_to_delete, out image))
                    {
                        _dicImage.Remove(image_to_delete);
                        if (image != null)
                            Destroy(image);
                    }
                    Finish_Node();
                }));
                return;
            }

            Scene_DialogNovel scene = Scene_DialogNovel.GetClass();
            // Without the scene's camera the image goes under this node instead.
            GameObject parent = scene != null && scene.StaticImageCamera != null ? scene.StaticImageCamera : gameObject;
            GameObject go = NGUITools.AddChild(parent);
            go.name = _texName;
            UITexture texture = go.AddComponent<UITexture>();
            texture.mainTexture = SingleTon<ResourceManager>.Instance.LoadTexture(_texName);
            // Sizes are truncated: 100.7 becomes 100.
            texture.width = (int)custom_image_size.x;
            texture.height = (int)custom_image_size.y;
            _dicImage[_texName] = go;

            // A new image finishes at once, without waiting for its fade.
            EventSystem.Handler.Broadcast(new EventSystem.Msg.NovelStaticFadeInOut(1, FADE_TIME));
            Finish_Node();
        }
    }
}
