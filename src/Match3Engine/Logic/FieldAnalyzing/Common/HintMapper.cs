/*
 * Supplies the offset tables that ChipMapMarker checks. Every method builds and returns a new
 * int[n, 2], so a caller can keep or alter its array without affecting others. Row i is the (x, y)
 * offset of one cell from the centre, read as Map[i, 0] and Map[i, 1]. Nested classes group tables
 * by shape and by how many offsets they hold. In the shown combinations, the last direction in a
 * method's name is the Side it is paired with, as FourLine.Horizontal.GetLeftDown is paired with
 * Side.Bottom. Row order does not change the match result, only the order GetChips returns.
 */
namespace Match3Engine.Logic.FieldAnalyzing.Common
{
    public static class HintMapper
    {
        #region Mini Cross
        /// <summary>
        /// Three offsets each: the direct neighbours of the centre except the one opposite the
        /// named direction, with Up at (0, 1). For example, GetLeft at centre (3, 4) reads (3, 5),
        /// (2, 4) and (3, 3).
        /// </summary>
        public static class MiniCross
        {
            public static int[,] GetLeft()
            {
                return new int[,] { { 0, 1 }, { -1, 0 }, { 0, -1 } };
            }


            public static int[,] GetUp()
            {
                return new int[,] { { 0, 1 }, { -1, 0 }, { 1, 0 } };
            }


            public static int[,] GetRight()
            {
                return new int[,] { { 0, 1 }, { 1, 0 }, { 0, -1 } };
            }


            public static int[,] GetDown()
            {
                return new int[,] { { -1, 0 }, { 1, 0 }, { 0, -1 } };
            }
        }
        #endregion

        #region Three lines map
        /// <summary>
        /// Three offsets: two in a row along one axis plus one more cell, either a perpendicular
        /// neighbour or an in-line cell on the far side of the centre.
        /// </summary>
        public static class ThreeLine
        {
            /// <summary>
            /// The pair lies on the x axis, at +1 and +2 or at -1 and -2; for example, GetRightDown
            /// is (-2, 0), (-1, 0) plus the cell below, (0, -1).
            /// </summary>
            public static class Horizontal
            {
                public static int[,] GetLeftUp()
                {
                    return new int[,] { { 0, 1 }, { 1, 0 }, { 2, 0 } };
                }


                public static int[,] GetLeftDown()
                {
                    return new int[,] { { 1, 0 }, { 2, 0 }, { 0, -1 } };
                }


                public static int[,] GetRightDown()
                {
                    return new int[,] { { -2, 0 }, { -1, 0 }, { 0, -1 } };
                }


                public static int[,] GetRightUp()
                {
                    return new int[,] { { 0, 1 }, { -2, 0 }, { -1, 0 } };
                }


                public static int[,] GetRight()
                {
                    return new int[,] { { -2, 0 }, { -1, 0 }, { 1, 0 } };
                }


                public static int[,] GetLeft()
                {
                    return new int[,] { { -1, 0 }, { 1, 0 }, { 2, 0 } };
                }
            }


            /// <summary>
            /// The pair lies on the y axis, at -1 and -2 or at +1 and +2; for example, GetDownLeft
            /// is (0, 2), (0, 1) plus (-1, 0).
            /// </summary>
            public static class Vertical
            {
                public static int[,] GetUpLeft()
                {
                    return new int[,] { { -1, 0 }, { 0, -1 }, { 0, -2 } };
                }


                public static int[,] GetUpRight()
                {
                    return new int[,] { { 1, 0 }, { 0, -1 }, { 0, -2 } };
                }


                public static int[,] GetUp()
                {
                    return new int[,] { { 0, 1 }, { 0, -1 }, { 0, -2 } };
                }


                public static int[,] GetDownLeft()
                {
                    return new int[,] { { 0, 2 }, { 0, 1 }, { -1, 0 } };
                }


                public static int[,] GetDownRight()
                {
                    return new int[,] { { 0, 2 }, { 0, 1 }, { 1, 0 } };
                }


                public static int[,] GetDown()
                {
                    return new int[,] { { 0, 2 }, { 0, 1 }, { 0, -1 } };
                }
            }
        }
        #endregion

        #region Four lines map
        /// <summary>
        /// Four offsets: three in line on one axis, which the centre splits into one and two, plus
        /// one perpendicular neighbour; Horizontal.GetLeftUp is (-1, 0), (1, 0), (2, 0) plus (0,
        /// 1).
        /// </summary>
        public static class FourLine
        {
            public static class Horizontal
            {
                public static int[,] GetLeftUp()
                {
                    return new int[,] { { 0, 1 }, { -1, 0 }, { 1, 0 }, { 2, 0 } };
                }


                public static int[,] GetLeftDown()
                {
                    return new int[,] { { -1, 0 }, { 1, 0 }, { 2, 0 }, { 0, -1 } };
                }


                public static int[,] GetRightUp()
                {
                    return new int[,] { { 0, 1 }, { -2, 0 }, { -1, 0 }, { 1, 0 } };
                }


                public static int[,] GetRightDown()
                {
                    return new int[,] { { -2, 0 }, { -1, 0 }, { 1, 0 }, { 0, -1 } };
                }
            }
            public static class Vertical
            {
                public static int[,] GetUpLeft()
                {
                    return new int[,] { { 0, 1 }, { -1, 0 }, { 0, -1 }, { 0, -2 } };
                }


                public static int[,] GetUpRight()
                {
                    return new int[,] { { 0, 1 }, { 1, 0 }, { 0, -1 }, { 0, -2 } };
                }


                public static int[,] GetDownLeft()
                {
                    return new int[,] { { 0, 2 }, { 0, 1 }, { -1, 0 }, { 0, -1 } };
                }


                public static int[,] GetDownRight()
                {
                    return new int[,] { { 0, 2 }, { 0, 1 }, { 1, 0 }, { 0, -1 } };
                }
            }
        }
        #endregion

        #region Mini - T
        /// <summary>
        /// Five offsets: three cells on one axis (both neighbours plus one cell at distance 2) and
        /// both neighbours on the other axis; GetUp is (0, 1), (0, -1), (0, -2) with (-1, 0) and
        /// (1, 0).
        /// </summary>
        public static class MiniT
        {
            public static int[,] GetRight()
            {
                return new int[,] { { 0, 1 }, { -2, 0 }, { -1, 0 }, { 1, 0 }, { 0, -1 } };
            }


            public static int[,] GetLeft()
            {
                return new int[,] { { 0, 1 }, { -1, 0 }, { 1, 0 }, { 2, 0 }, { 0, -1 } };
            }


            public static int[,] GetUp()
            {
                return new int[,] { { 0, 1 }, { -1, 0 }, { 1, 0 }, { 0, -1 }, { 0, -2 } };
            }


            public static int[,] GetDown()
            {
                return new int[,] { { 0, 2 }, { 0, 1 }, { -1, 0 }, { 1, 0 }, { 0, -1 } };
            }
        }
        #endregion

        #region Five-angle
        public static class FiveAngle
        {
            public static class I
            {
                public static int[,] GetLeft()
                {
                    return new int[,] { { 0, 2 }, { 0, 1 }, { -1, 0 }, { 1, 0 }, { 2, 0 } };
                }


                public static int[,] GetDown()
                {
                    return new int[,] { { 0, 2 }, { 0, 1 }, { 1, 0 }, { 2, 0 }, { 0, -1 } };
                }
            }


            public static class II
            {
                public static int[,] GetDown()
                {
                    return new int[,] { { 0, 2 }, { 0, 1 }, { -2, 0 }, { -1, 0 }, { 0, -1 } };
                }


                public static int[,] GetRight()
                {
                    return new int[,] { { 0, 2 }, { 0, 1 }, { -2, 0 }, { -1, 0 }, { 1, 0 } };
                }
            }


            public static class III
            {
                public static int[,] GetUp()
                {
                    return new int[,] { { 0, 1 }, { -2, 0 }, { -1, 0 }, { 0, -1 }, { 0, -2 } };
                }


                public static int[,] GetRight()
                {
                    return new int[,] { { -2, 0 }, { -1, 0 }, { 1, 0 }, { 0, -1 }, { 0, -2 } };
                }
            }


            public static class IV
            {
                public static int[,] GetUp()
                {
                    return new int[,] { { 0, 1 }, { 1, 0 }, { 2, 0 }, { 0, -1 }, { 0, -2 } };
                }


                public static int[,] GetLeft()
                {
                    return new int[,] { { -1, 0 }, { 1, 0 }, { 2, 0 }, { 0, -1 }, { 0, -2 } };
                }
            }
        }
        #endregion

        #region Five line
        /// <summary>
        /// Five offsets: four in line at ±1 and ±2 on one axis, plus the neighbour in the named
        /// direction on the other axis; GetUp adds (0, 1) to (-2, 0), (-1, 0), (1, 0), (2, 0).
        /// </summary>
        public static class FiveLine
        {
            public static int[,] GetLeft()
            {
                return new int[,] { { 0, 2 }, { 0, 1 }, { -1, 0 }, { 0, -1 }, { 0, -2 } };
            }


            public static int[,] GetRight()
            {
                return new int[,] { { 0, 2 }, { 0, 1 }, { 1, 0 }, { 0, -1 }, { 0, -2 } };
            }


            public static int[,] GetUp()
            {
                return new int[,] { { 0, 1 }, { -2, 0 }, { -1, 0 }, { 1, 0 }, { 2, 0 } };
            }


            public static int[,] GetDown()
            {
                return new int[,] { { -2, 0 }, { -1, 0 }, { 1, 0 }, { 2, 0 }, { 0, -1 } };
            }
        }
        #endregion

        #region Six-angle
        /// <summary>
        /// Six offsets: a corner numbered as in FiveAngle plus the two neighbours opposite its
        /// arms; GetI is the +x, +y corner with (-1, 0) and (0, -1).
        /// </summary>
        public static class SixAngle
        {
            public static int[,] GetI()
            {
                return new int[,] { { 0, 2 }, { 0, 1 }, { -1, 0 }, { 1, 0 }, { 2, 0 }, { 0, -1 } };
            }


            public static int[,] GetII()
            {
                return new int[,] { { 0, 2 }, { 0, 1 }, { -2, 0 }, { -1, 0 }, { 1, 0 }, { 0, -1 } };
            }


            public static int[,] GetIII()
            {
                return new int[,] { { 0, 1 }, { -2, 0 }, { -1, 0 }, { 1, 0 }, { 0, -1 }, { 0, -2 } };
            }


            public static int[,] GetIV()
            {
                return new int[,] { { 0, 1 }, { -1, 0 }, { 1, 0 }, { 2, 0 }, { 0, -1 }, { 0, -2 } };
            }
        }
        #endregion

        #region Seven-angle
        /// <summary>
        /// Seven offsets: all four cells at ±1 and ±2 on one axis, plus three on the other axis,
        /// two on one side and one on the named side; GetDown has (0, 2), (0, 1) and (0, -1).
        /// </summary>
        public static class SevenAngle
        {
            public static int[,] GetDown()
            {
                return new int[,] { { 0, 2 }, { 0, 1 }, { -2, 0 }, { -1, 0 }, { 1, 0 }, { 2, 0 }, { 0, -1 } };
            }


            public static int[,] GetUp()
            {
                return new int[,] { { 0, 1 }, { -2, 0 }, { -1, 0 }, { 1, 0 }, { 2, 0 }, { 0, -1 }, { 0, -2 } };
            }


            public static int[,] GetLeft()
            {
                return new int[,] { { 0, 2 }, { 0, 1 }, { -1, 0 }, { 1, 0 }, { 2, 0 }, { 0, -1 }, { 0, -2 } };
            }


            public static int[,] GetRight()
            {
                return new int[,] { { 0, 2 }, { 0, 1 }, { -2, 0 }, { -1, 0 }, { 1, 0 }, { 0, -1 }, { 0, -2 } };
            }
        }
        #endregion

        /// <summary>
        /// Four offsets: three that complete a 2x2 block with the centre, plus one neighbour in the
        /// first direction of the name. For example, GetLeftUp is the block (1, 0), (0, -1), (1,
        /// -1) plus (-1, 0).
        /// </summary>
        public static class Square4
        {
            public static int[,] GetDownRight()
            {
                return new int[,] { { -1, 1 }, { 0, 1 }, { -1, 0 }, { 0, -1 } };
            }


            public static int[,] GetDownLeft()
            {
                return new int[,] { { 0, 1 }, { 1, 1 }, { 1, 0 }, { 0, -1 } };
            }


            public static int[,] GetLeftDown()
            {
                return new int[,] { { 0, 1 }, { 1, 1 }, { -1, 0 }, { 1, 0 } };
            }


            public static int[,] GetLeftUp()
            {
                return new int[,] { { -1, 0 }, { 1, 0 }, { 0, -1 }, { 1, -1 } };
            }

            public static int[,] GetUpLeft()
            {
                return new int[,] { { 0, 1 }, { 1, 0 }, { 0, -1 }, { 1, -1 } };
            }

            public static int[,] GetUpRight()
            {
                return new int[,] { { 0, 1 }, { -1, 0 }, { -1, -1 }, { 0, -1 } };
            }

            public static int[,] GetRightUp()
            {
                return new int[,] { { -1, 0 }, { 1, 0 }, { -1, -1 }, { 0, -1 } };
            }

            public static int[,] GetRightDown()
            {
                return new int[,] { { -1, 1 }, { 0, 1 }, { -1, 0 }, { 1, 0 } };
            }
        }
    }
}
