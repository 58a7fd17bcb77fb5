/*
 * Shows a character picture with a pop-in scale tween and hides it with a pop-out, keeping the
 * aster object visible only while the picture is closed. Open hides aster, switches the character
 * sprite when atlases are set, then grows the object from a tiny scale to 1 over 0.25 s. Close
 * shrinks it back, and iTween then calls CloseCompele, which shows aster again and deactivates the
 * object. A click on the view calls Close.
 */
using ObveZa.Basic;
using ObveZa.NGUI;
using UnityEngine;

namespace ObveZa.Scene.CollectionList
{
    public class CollectionScreenView : UnityEngine.MonoBehaviour
    {
        public UISprite character;
        public UISprite background;

        public UIAtlas[] atlas;
        public UnityEngine.GameObject aster;

        public void Open(string spriteName)
        {
            if (aster != null)
            {
                aster.SetActive(false);
            }
			
			if (!Collection.IsNullOrEmpty(atlas))
			{
				// The result is stored back into character, so MakePixelPerfect and later calls
				// act on the sprite that GetSprite returns.
				character = ObveZa.NGUI.Sprite.GetSprite(character, spriteName, atlas);
			}
            character.MakePixelPerfect();
            
            // The object is activated only after its scale has been set, and the scale is tiny but
            // not zero, so the tween grows it from an almost invisible size.
            gameObject.transform.localScale = Vector3.one * 0.0001f;
            gameObject.SetActive(true);
           
            var iTweenTable = new System.Collections.Hashtable();
            iTweenTable.Add("x", 1f);
            iTweenTable.Add("y", 1f);
            iTweenTable.Add("z", 1f);
            iTweenTable.Add("time", 0.25f);
            iTweenTable.Add("islocal", true);
            iTweenTable.Add("easetype", iTween.EaseType.linear);

            iTween.ScaleTo(gameObject, iTweenTable);
        }

        public void Close()
        {

            var iTweenTable = new System.Collections.Hashtable();
            iTweenTable.Add("x", 0.0001f);
            iTweenTable.Add("y", 0.0001f);
            iTweenTable.Add("z", 0.0001f);
            iTweenTable.Add("time", 0.25f);
            iTweenTable.Add("islocal", true);
            iTweenTable.Add("easetype", iTween.EaseType.linear);
            // iTween calls CloseCompele by name on the oncompletetarget object when the tween
            // ends, so the string must match the method name exactly.
            iTweenTable.Add("oncomplete", "CloseCompele");
			iTweenTable.Add("oncompletetarget", this.gameObject);
			
            iTween.ScaleTo(gameObject, iTweenTable);
        }

        private void CloseCompele()
        {
            if (aster != null)
            {
                aster.SetActive(true);
            }
            gameObject.SetActive(false);
        }


        private void OnClick()
        {

            Close();
        }
    }
}
