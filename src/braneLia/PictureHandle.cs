/*
 * Captures render textures from the MainMono given through SetCom into Texture2D images. Each
 * image is written as a JPEG under Application.persistentDataPath, and the texture is returned to
 * the caller. SavePictrue reads m_renGet and names the file by index; SaveWinPictrue reads
 * m_renWin into a fixed file name.
 */
using UnityEngine;
using System.IO;
namespace braneLia
{
    public class PictureHandle{

        
        
        #region 公開

        public Texture2D SavePictrue(int index) {
            return this.__SavePictrue(index);
        }

        public Texture2D SaveWinPictrue()
        {
            return this.__SaveWinPictrue();
        }
        

        public void RemoveAtAll()
        {
            this.__RemoveAtAll();
        }


        #endregion






        #region 非公開



        private MainMono Com;
        public void SetCom(MainMono com){
            this.Com = com;
        }


        /// <summary>
        /// 保存目前畫面
        /// </summary>
        private Texture2D __SavePictrue(int index)
        {
            // ReadPixels copies from RenderTexture.active, so the source is made active first. The
            // full width and height are read at offset 0,0, and Apply uploads the result. Index 3
            // writes House3.jpg, replacing any earlier file with that name.
            RenderTexture _RenderTexture = Com.m_renGet;
            RenderTexture.active = _RenderTexture;
            Texture2D _Texture2D = new Texture2D(_RenderTexture.width, _RenderTexture.height, TextureFormat.RGB24, false);
            _Texture2D.ReadPixels(new Rect(0, 0, _RenderTexture.width, _RenderTexture.height), 0, 0);
            _Texture2D.Apply();
            byte[] _Bytes= _Texture2D.EncodeToJPG();
            string _Path = Application.persistentDataPath + "/" + "House"+index + ".jpg";
            File.WriteAllBytes(_Path, _Bytes);
            Debug.Log(string.Format("截屏了一张照片: {0}", _Path));

            return _Texture2D;

        }



        private Texture2D __SaveWinPictrue() {
            RenderTexture _RenderTexture = Com.m_renWin;
            RenderTexture.active = _RenderTexture;
            Texture2D _Texture2D = new Texture2D(_RenderTexture.width, _RenderTexture.height, TextureFormat.RGB24, false);
            _Texture2D.ReadPixels(new Rect(0, 0, _RenderTexture.width, _RenderTexture.height), 0, 0);
            _Texture2D.Apply();
            byte[] _Bytes= _Texture2D.EncodeToJPG();
            // Each call overwrites the same Win.jpg.
            string _Path = Application.persistentDataPath + "/" + "Win"  + ".jpg";
            File.WriteAllBytes(_Path, _Bytes);

            return _Texture2D;
        }


        private void __RemoveAtAll()
        {

        }


        #endregion













    }

}
