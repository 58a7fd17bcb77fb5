/*
 * Draws number as digit sprites, one per list entry, with sprite[0] as the ones digit. When number
 * changes, each sprite's name becomes baseSpriteName plus its digit and the sprite is sized to its
 * pixel size. Entries beyond the digit count are disabled, and digits beyond the list length are
 * not drawn. This runs in edit mode too.
 */
using UnityEngine;
using System.Collections.Generic;

using ObveZa.Basic;

namespace ObveZa.Scene.QuestMain
{
    [ExecuteInEditMode]
    public class ImageNumber : UnityEngine.MonoBehaviour
    {
        // 数
        public int          number;

        // ベースとなるスプライト名称
        public string       baseSpriteName;

        public List<UISprite> sprite;

        private int         oldNumber;

        private string      numberText;

        //編集モードでも呼ばれる呪文
        void Update()
        {
            if (this.oldNumber != this.number) {
                this.oldNumber = this.number;

                 
                if (this.sprite == null) {
                    return;
                }

                

                numberText = this.number.ToString();

                for (int i = 0; i < numberText.Length && i < this.sprite.Count; i++) {

                    if (this.sprite[i] == null) {
                        continue;
                    }

                    this.sprite[i].enabled = true;
                    // Takes the i-th digit from the right: for 305, i = 0 gives 5 and i = 2 gives
                    // 3.
                    this.sprite[i].spriteName = String.Append(this.baseSpriteName, numberText.Substring(numberText.Length - i - 1, 1));

                    Basic.Transform.SetScaleX(this.sprite[i].gameObject.transform, this.sprite[i].innerUV.width * this.sprite[i].atlas.texture.width);
                    Basic.Transform.SetScaleY(this.sprite[i].gameObject.transform, this.sprite[i].innerUV.height * this.sprite[i].atlas.texture.height);
                }

                for (int i = this.sprite.Count - 1; i >= numberText.Length; i--) {

                    if (this.sprite[i] == null) {
                        continue;
                    }

                    this.sprite[i].enabled = false;
                }
            }
        }
    }
}
