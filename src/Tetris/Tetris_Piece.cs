/*
 * Models a piece as a grid of optional blocks built from a template, placed in the field by the
 * row and column of its top-left corner. Rotating a piece rotates its grid and also turns each
 * block's own angle, so drawing blocks by Block.rotation makes the textures turn with the shape. A
 * Block holds only a texture and an angle in steps of 90 degrees.
 */
using UnityEngine;

namespace Tetris
{
    public class Piece
    {
        //position
        public int row;
        public int column;

        public bool alive;
        public AudioClip aliveClip;

        //Блоки
        public Map2D<Block> blocks;


        /// <summary>
        /// Only cells marked true in the template shape get a block; the other cells stay null.
        /// </summary>
        public Piece(TetrisController.PieceTemplate template)
        {
            alive = template.alive;

            blocks = new Map2D<Block>(template.shape.rows, template.shape.columns);

            for (int row = 0; row < blocks.rows; row++)
            {
                for (int column = 0; column < blocks.columns; column++)
                {
                    if (template.shape[row, column])
                    {
                        blocks[row, column] = new Block(template.blocks[row, column]);
                    }
                }
            }
        }

        public void RotateLeft()
        {
            blocks.RotateLeft();
            foreach (Block block in blocks)
            {
                if (block != null)
                    block.RotateLeft();
            }
        }

        public void RotateRight()
        {
            blocks.RotateRight();
            foreach (Block block in blocks)
            {
                if (block != null)
                    block.RotateRight();
            }
        }
    }

    public class Block
    {
        public Texture2D texture;

        private int _rotation = 0;        

        public Block(Texture2D texture)
        {
            this.texture = texture;
        }

        public int rotation
        {
            get { return _rotation; }
            private set { _rotation = value; }
        }

        public void RotateLeft()
        {
            // The C# remainder keeps the sign, so the angle stays between -270 and 270: 0 becomes
            // -90, and -270 becomes -360 % 360 = 0.
            rotation = (rotation - 90) % 360;
        }

        public void RotateRight()
        {
            rotation = (rotation + 90) % 360;
        }

        public void Draw(int x, int y)
        {
        }
    }
}
