/*
 * Hands out 16×16 bitmaps by name, creating each one once and reusing it after that. Also builds
 * image lists of blank bitmaps sized for trees and grids that show images by index.
 */
using System.Collections.Generic;
using System.Drawing;

namespace MelleRia.Cad.ResourceDialog
{
    /// <summary>
    /// 图标库：按文件名取图标。图标文件不随插件提供，每个名称给一个空白的 16×16 占位图
    /// </summary>
    public class ImageLibrary
    {
        /// <summary>
        /// The dictionary is static, so every ImageLibrary instance shares one cache and a given
        /// name yields the same Image object from any instance.
        /// </summary>
        private static readonly Dictionary<string, Image> m_Images = new Dictionary<string, Image>();

        public Image GetImage(string name)
        {
            Image image;
            if (!m_Images.TryGetValue(name, out image))
            {
                image = new Bitmap(16, 16);
                m_Images[name] = image;
            }
            return image;
        }

        /// <summary>
        /// 一组空白占位图组成的图像列表，供按图像序号显示的树与列表使用
        /// </summary>
        public static System.Windows.Forms.ImageList BlankImageList(int count)
        {
            System.Windows.Forms.ImageList list = new System.Windows.Forms.ImageList();
            for (int i = 0; i < count; i++) list.Images.Add(new Bitmap(16, 16));
            return list;
        }
    }
}
