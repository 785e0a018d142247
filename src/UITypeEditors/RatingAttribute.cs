using System;

namespace torneTec.PlatformObjects.UITypeEditors
{
    /// <summary>
    /// An attribute class that defines the fixed selection for property grid properties
    /// </summary>
    [System.AttributeUsage(System.AttributeTargets.Property)]
    public class RatingAttribute : Attribute
    {
        /// <summary>
        /// A constructor for creating a RatingAttribute object
        /// </summary>
        /// <param name="array"></param>
        public RatingAttribute(Int32[] array)
        {
            // The array is kept by reference, not copied; a null array makes Count and the indexer
            // throw.
            m_Array = array;
        }

        /// <summary>
        /// Number of elements in a rating prop
        /// </summary>
        public int Count
        {
            get { return m_Array.Length; }
        }

        /// <summary>
        /// indexer of elements in the rating prop
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public int this[int index]
        {
            get
            {
                // Throws IndexOutOfRangeException for indexes outside 0 to Count-1.
                return m_Array[index];
            }
        }

        /// <summary>
        /// Local member to store the rating elements
        /// </summary>
        private int[] m_Array;
    }
}
