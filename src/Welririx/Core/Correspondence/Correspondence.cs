/*
 * Holds a correspondence's own fields in one ComponentData row and links it to two other
 * components: the schedule, rebuilt from the stored schedule key, and the collection of
 * CorrespondenceDetail children. Add and Update first write the schedule's key back into the row.
 * SaveCollections puts this correspondence's PrimaryKey on every detail before adding or updating
 * it, so each child's CorrespondenceKey column holds the parent's key. Both links are built once
 * and then cached in fields.
 */
using Welririx.Core.Business;

namespace Welririx.Core.Correspondence
{
    /// <summary>
    /// One correspondence of a schedule: its report XML, text and file, and its details, one for
    /// each recipient.
    /// </summary>
    public class Correspondence : Component, ICorrespondence
    {
        private readonly ComponentData m_objData;
        private CorrespondenceSchedule m_objSchedule;
        private ComponentCollection m_objDetails;

        public Correspondence()
        {
            m_objData = new ComponentData(this, "Correspondence", "CorrespondenceKey");
        }

        public override IComponentData UnderlyingDataStore
        {
            get { return m_objData; }
        }

        public string CorrespondenceXml
        {
            get { return Converter.CastToString(m_objData["CorrespondenceXml"]); }
            set { m_objData["CorrespondenceXml"] = value; }
        }

        public string CorrespondenceXmlPath
        {
            get { return Converter.CastToString(m_objData["CorrespondenceXmlPath"]); }
            set { m_objData["CorrespondenceXmlPath"] = value; }
        }

        public string CorrespondenceText
        {
            get { return Converter.CastToString(m_objData["CorrespondenceText"]); }
            set { m_objData["CorrespondenceText"] = value; }
        }

        public string CorrespondenceFilePath
        {
            get { return Converter.CastToString(m_objData["CorrespondenceFilePath"]); }
            set { m_objData["CorrespondenceFilePath"] = value; }
        }

        public string FileName
        {
            get { return Converter.CastToString(m_objData["FileName"]); }
            set { m_objData["FileName"] = value; }
        }

        /// <summary>
        /// The schedule the correspondence belongs to; its key is stored with the correspondence.
        /// </summary>
        public ICorrespondenceSchedule CorrespondenceSchedule
        {
            get
            {
                // Only the key is set here and nothing is loaded, so this getter reads none of the
                // schedule's other fields; an empty or non-numeric stored key gives key 0. The
                // object is cached, so a later change to the stored key does not replace it.
                if (m_objSchedule == null)
                    m_objSchedule = new CorrespondenceSchedule { UserInfo = UserInfo, PrimaryKey = Converter.CastToInt(m_objData["CorrespondenceScheduleKey"]) };
                return m_objSchedule;
            }
        }

        /// <summary>
        /// The details, loaded on first use.
        /// </summary>
        public IComponentCollection CorrespondenceDetails
        {
            get
            {
                // A correspondence that is not loaded yet gets an empty collection with the same
                // UserInfo, so details can be added before its first save. A loaded one asks
                // LoadChildren for CorrespondenceDetail children, naming CorrespondenceKey, the
                // column that SaveCollections fills with the parent key.
                if (m_objDetails == null)
                    m_objDetails = IsLoaded
                        ? ComponentData.LoadChildren<CorrespondenceDetail>(this, "CorrespondenceDetail", "CorrespondenceDetailKey", "CorrespondenceKey")
                        : new ComponentCollection { UserInfo = UserInfo };
                return m_objDetails;
            }
        }

        public override Result Add()
        {
            // The stored schedule key is taken from the schedule object, so a key set on it
            // through CorrespondenceScheduleKey is the one that gets saved.
            m_objData["CorrespondenceScheduleKey"] = CorrespondenceSchedule.CorrespondenceScheduleKey;
            return base.Add();
        }

        public override Result Update()
        {
            m_objData["CorrespondenceScheduleKey"] = CorrespondenceSchedule.CorrespondenceScheduleKey;
            return base.Update();
        }

        /// <summary>
        /// Saves the details under this correspondence: new ones are added, loaded ones updated.
        /// </summary>
        protected override Result SaveCollections()
        {
            Result result = Result.Success;
            foreach (CorrespondenceDetail objDetail in CorrespondenceDetails)
            {
                objDetail.CorrespondenceKey = PrimaryKey;
                // The loop does not stop when a detail fails; each detail's result is combined
                // into the one returned.
                result += objDetail.IsLoaded ? objDetail.Update() : objDetail.Add();
            }
            return result;
        }
    }
}
