using ValbeNia.Comm;
using Common.Utils;
using ValbeNia.Defines;

namespace ValbeNia.DataObject
{
    /// <summary> Class representation of <see cref="BaseObject{T}"/>. 
    /// Provides data exchange and transformation mechanisms for API communication.
    /// </summary>
    public class ApiDoSelectorProduct : BaseObject<ApiDoSelectorProduct>
    {
        /// <summary>
        /// If true all other parameter are zero
        /// </summary>
        public bool IsEmpty;
        /// <summary>
        /// Product Id
        /// </summary>
        public byte ProdId;
        /// <summary>
        /// Selector BeanHopper
        /// </summary>
        public SelectorBeanHopper_t BeanHopper;
        /// <summary>
        /// Selector CakeThickness
        /// </summary>
        public SelectorCakeThickness_t CakeThickness;
        /// <summary>
        /// Selector MilkSort
        /// </summary>
        public SelectorMilkSort_t MilkSort;
        /// <summary>
        /// Selector MilkTemperature
        /// </summary>
        public SelectorMilkTemperature_t MilkTemperature;
        /// <summary>
        /// Selector PowderDispenser
        /// </summary>
        public SelectorPowderDispenser_t PowderDispenser;

        /// <summary>
        /// Encodes the stored data to a datastream
        /// </summary>
        /// <param name="stream">Data-Stream</param>
        protected override void ToArrayApi(ArrayStreamWriter stream)
        {
            // An empty product sends no payload at all, not zeros.
            if (!IsEmpty)
            {
                stream.Write(ProdId);
                stream.Write((byte)BeanHopper);
                stream.Write((byte)CakeThickness);
                stream.Write((byte)MilkSort);
                stream.Write((byte)MilkTemperature);
                stream.Write((byte)PowderDispenser);
            }
        }

        /// <summary>
        /// Decodes a datastream to a semantic structure (<see cref="ApiDoSelectorProduct"/>).
        /// </summary>
        /// <param name="data">Data-Stream</param>
        protected override void FromArrayApi(ArrayStreamReader data)
        {
            // A reply with no bytes is read as an empty selector product; one short of the five
            // required bytes throws, and CreateFromArrayApi returns null.
            IsEmpty = data.BytesToRead == 0;
            if (!IsEmpty)
            {
                ProdId = data.ReadByte();
                BeanHopper = (SelectorBeanHopper_t)data.ReadByte();
                CakeThickness = (SelectorCakeThickness_t)data.ReadByte();
                MilkSort = (SelectorMilkSort_t)data.ReadByte();
                MilkTemperature = (SelectorMilkTemperature_t)data.ReadByte();
                // The powder dispenser byte is optional; without it, PowderDispenser keeps its
                // previous value.
                if (data.BytesToRead>0)
                {
                    PowderDispenser = (SelectorPowderDispenser_t)data.ReadByte();
                }
            }
        }
    }
}
