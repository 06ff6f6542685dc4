/*
 * Holds one particle's start position, destination and packed color. SetNewDestination chains
 * moves by turning the current destination into the new start.
 */
using System;
using SlimDX;
using SlimDX.Direct3D9;
using System.Drawing;
using Zallelin.Models.PhageBricks;
using Zallelin.Tool.DemoEngine;

namespace Zallelin.Models
{
    public class Particle
    {
        private Vector3 _pos;
        private Vector3 _dest = new Vector3();
        private Vector3 _startPos;
        private int _col;

        public Particle()
        {
        }

        /// <summary>
        /// This generator is shared by every particle and has a fixed seed. Start positions
        /// therefore repeat across runs as long as particles are created and randomized in the same
        /// order.
        /// </summary>
        private static Random rnd = new Random(314159265);
        private float _angle;
        private float _length;

        public void RandomizeStartPos()
        {
            _startPos.X = getRandomMinMax(-1.5f, 1.5f);
            _startPos.Y = getRandomMinMax(-1.5f, 1.5f);
            _startPos.Z = getRandomMinMax(-6.0f, 0.5f);

        }

        public Vector3 Destination
        {
            get { return _dest; }
            set { _dest = value; }
        }
        public Vector3 StartPos
        {
            get { return _startPos; }
            set { _startPos = value; }

        }

        public int Color
        {
            get { return _col; }
            set { _col = value; }
        }

        /// <summary>
        /// NextDouble lies in [0, 1), so the result lies in [fMin, fMax). For -1.5 and 1.5, a draw
        /// of 0.5 gives 0.
        /// </summary>
        private float getRandomMinMax(float fMin, float fMax)
        {
            float fRandNum = (float)rnd.NextDouble();
            return fMin + (fMax - fMin) * fRandNum;
        }

        public void Randomize()
        {
            _startPos.Z = getRandomMinMax(-6.0f, 0.5f);
            _startPos.X = getRandomMinMax(-1.5f, 1.5f);
            _startPos.Y = getRandomMinMax(-1.5f, 1.5f);

            float t = (float)rnd.NextDouble();
            float q = (float)rnd.NextDouble();
            float y = (float)rnd.NextDouble();

            _col = System.Drawing.Color.LawnGreen.ToArgb();

        }

        /// <summary>
        /// X becomes ±1 plus a quarter of its old value, so repeated calls converge on ±4/3: 2
        /// becomes 1.5 and -2 becomes -1.5. An X of 0 takes the positive branch.
        /// </summary>
        internal void SetNewDestination()
        {
            _pos = _dest;
            if (_pos.X < 0)
            {
                _dest.X = -1.0f + _pos.X / 4.0f;
            }
            else
            {
                _dest.X = 1.0f + _pos.X / 4.0f;
            }
            _dest.Z = -0.2f;
            _startPos = _pos;
        }
    }
}
