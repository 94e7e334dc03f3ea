/*
 * Holds one recipient's XML, subject, body and file path in its own ComponentData row. The getters
 * turn null or DBNull fields into "", and only Correspondence.SaveCollections writes the link to
 * the parent.
 */
using Welririx.Core.Business;

namespace Welririx.Core.Correspondence
{
    /// <summary>
    /// The part of a correspondence for one recipient: its XML, subject, body and file.
    /// </summary>
    public class CorrespondenceDetail : Component, ICorrespondenceDetail
    {
        private readonly ComponentData m_objData;

        public CorrespondenceDetail()
        {
            m_objData = new ComponentData(this, "CorrespondenceDetail", "CorrespondenceDetailKey");
        }

        public override IComponentData UnderlyingDataStore
        {
            get { return m_objData; }
        }

        /// <summary>
        /// Write-only and internal: Correspondence.SaveCollections sets it to the parent's
        /// PrimaryKey just before adding or updating this detail, and that is what ties the row to
        /// its correspondence.
        /// </summary>
        internal int CorrespondenceKey
        {
            set { m_objData["CorrespondenceKey"] = value; }
        }

        public string CorrespondenceDetailXml
        {
            get { return Converter.CastToString(m_objData["CorrespondenceDetailXml"]); }
            set { m_objData["CorrespondenceDetailXml"] = value; }
        }

        public string Subject
        {
            get { return Converter.CastToString(m_objData["Subject"]); }
            set { m_objData["Subject"] = value; }
        }

        public string Body
        {
            get { return Converter.CastToString(m_objData["Body"]); }
            set { m_objData["Body"] = value; }
        }

        public string CorrespondenceDetailFilePath
        {
            get { return Converter.CastToString(m_objData["CorrespondenceDetailFilePath"]); }
            set { m_objData["CorrespondenceDetailFilePath"] = value; }
        }
    }
}
