/*
 * Exposes a process setup's stored fields as read-only values, which CorrespondenceSchedule and
 * CorrespondenceUtility.ScheduleCorrespondence read after loading the setup by key.
 */
using Welririx.Core.Business;

namespace Welririx.Core.Correspondence
{
    /// <summary>
    /// How a kind of correspondence is processed: where its files go and how it is delivered.
    /// </summary>
    public class CorrespondenceProcessSetup : Component, ICorrespondenceProcessSetup
    {
        private readonly ComponentData m_objData;

        public CorrespondenceProcessSetup()
        {
            m_objData = new ComponentData(this, "CorrespondenceProcessSetup", "CorrespondenceProcessSetupKey");
        }

        public override IComponentData UnderlyingDataStore
        {
            get { return m_objData; }
        }

        public int CorrespondenceProcessSetupKey
        {
            get { return PrimaryKey; }
        }

        public string CorrespondenceFilePath
        {
            get { return Converter.CastToString(m_objData["CorrespondenceFilePath"]); }
        }

        public bool IsSavedInFileSystem
        {
            // Any nonzero number counts as true; an empty or non-numeric value reads as 0 and so
            // as false.
            get { return Converter.CastToInt(m_objData["IsSavedInFileSystem"]) != 0; }
        }

        public CorrespondenceDelivery CorrespondenceDelivery
        {
            // The stored int is cast without a check: 2 gives Email, an empty value gives None,
            // and a number outside the enum passes through as an unnamed value.
            get { return (CorrespondenceDelivery)Converter.CastToInt(m_objData["CorrespondenceDelivery"]); }
        }
    }
}
