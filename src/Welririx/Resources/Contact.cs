using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Correspondence;

namespace Welririx.Resources
{
    public interface IContact : IComponent
    {
        int ContactKey { get; set; }
        CorrespondenceDelivery CorrespondenceDelivery { get; }
    }

    /// <summary>
    /// A contact: the business object that correspondence reports are run for. Every column of
    /// its row is a property.
    /// </summary>
    public class Contact : Component, IContact
    {
        private readonly ComponentData m_objData;

        public Contact()
        {
            m_objData = new ComponentData(this, "Contact", "ContactKey");
        }

        public override IComponentData UnderlyingDataStore
        {
            get { return m_objData; }
        }

        public int ContactKey
        {
            get { return PrimaryKey; }
            set { PrimaryKey = value; }
        }

        /// <summary>
        /// How the contact wants correspondence.
        /// </summary>
        public CorrespondenceDelivery CorrespondenceDelivery
        {
            get { return (CorrespondenceDelivery)Converter.CastToInt(m_objData["CorrespondenceDelivery"]); }
        }
    }

    /// <summary>
    /// Contacts, created by the moniker of Contact plus "Collection".
    /// </summary>
    public class ContactCollection : ComponentCollection
    {
    }
}
