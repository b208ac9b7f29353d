/*
 * Base for the message types: subclasses write and read their fields through the stream helpers,
 * and this class wraps those calls in a MemoryStream to produce or consume a byte array.
 */
using System;
using System.IO;
using Common.Utils;
using ValbeNia.Defines;

namespace ValbeNia.DataObject
{
    /// <summary>
    /// The self-referencing constraint lets CreateFromArrayApi return the derived type.
    /// </summary>
    public abstract class BaseObject<T> where T : BaseObject<T>
    {
        protected abstract void ToArrayApi(ArrayStreamWriter stream);
        protected abstract void FromArrayApi(ArrayStreamReader data);

        public byte[] ToArrayApi()
        {
            byte[] array = new byte[0];

            try
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    this.ToArrayApi(new ArrayStreamWriter(stream));
                    // The array is assigned only after the whole write succeeds, so any exception
                    // leaves the empty array as the result.
                    array = stream.ToArray();
                }
            }
            catch
            {
            }
            return array;
        }

        /// <summary>
        /// A read that throws returns null, and so does a null buffer.
        /// </summary>
        public static T CreateFromArrayApi(byte[] buffer)
        {
            // T needs a public parameterless constructor; this call sits outside the try, so a
            // failure here propagates instead of returning null.
            var obj = (T)Activator.CreateInstance(typeof(T));

            try
            {
                using (MemoryStream stream = new MemoryStream(buffer))
                {
                    obj.FromArrayApi(new ArrayStreamReader(stream));
                }
            }
            catch
            {
                obj = null; //return an invalid object
            }

            return obj;
        }
    }
}
