/*
 * Pairs three frame counts with a list of particles built from a bitmap file, one particle per
 * pixel. Each particle is aimed at its pixel's spot on a plane at z = -3 that spans [-1, 1) in X
 * and Y. Start positions come from Particle's shared random generator, so the order in which
 * instances are created changes them.
 */
using System.Collections.Generic;
using SlimDX;
using System.Drawing;

namespace Zallelin.Models
{
    public class TransformInfo
    {
        private List<Particle> _pList = new List<Particle>();

        private static int tmp = 1;

        private int _framesToComplete;
        private int _framesToShow;
        private int _framesToUnload;

        private string _bitmapPath;

        public TransformInfo(int complete, int show, int unload, string bmp)
        {
            _framesToComplete = complete;
            _framesToShow = show;
            _framesToUnload = unload;
            _bitmapPath = bmp;
            InitParticles();
        }

        private void InitParticles()
        {
            Bitmap image = new Bitmap(_bitmapPath);

            int cols = image.Width;
            int rows = image.Height;
            for (int row = 0; row < rows; row++)
            {
                for (int col = 0; col < cols; col++)
                {
                    // Bitmap row 0 is the top, so reading rows - row - 1 makes the image's top row
                    // land at the highest y.
                    Color c = image.GetPixel(col, rows - row - 1);
                    float x = (float)col / cols;
                    float y = (float)row / rows;

                    // Maps [0, 1) to [-1, 1): in a 64-pixel-wide image, column 0 gives -1 and
                    // column 32 gives 0.
                    x = (x * 2 - 1);
                    y = (y * 2 - 1);

                    Particle p = new Particle();
                    p.RandomizeStartPos();

                    p.Destination = new Vector3(x, y, -3);

                    if (c.ToArgb() == Color.Black.ToArgb())
                    {
                        p.Color = Color.FromArgb(0, 255, 255, 255).ToArgb();
                    }
                    else
                    {
                        p.Color = Color.FromArgb(0, 255, 255, 255).ToArgb();
                    }
                    _pList.Add(p);
                }
            }
            tmp++;
        }

        /// <summary>
        /// Returns the list itself, so changes made by callers alter this instance's particles.
        /// </summary>
        public List<Particle> ParticlesList
        {
            get
            {
                return _pList;
            }
        }

        public int FramesToComplete
        {
            get
            {
                return _framesToComplete;
            }
        }

        public int FramesToShow
        {
            get
            {
                return _framesToShow;
            }
        }

        public int FramesToUnload
        {
            get
            {
                return _framesToUnload;
            }
        }

        public string bmp
        {
            get
            {
                return _bitmapPath;
            }
        }
    }


}
