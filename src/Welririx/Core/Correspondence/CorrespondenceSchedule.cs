/*
 * Holds a schedule row with its parameter XML and process setup key, and reaches two related
 * components lazily. The process setup is built from the stored key and loaded at once; the
 * Correspondence children are loaded on first use. CorrespondenceUtility.ScheduleCorrespondence
 * sets the setup key and the XML and then adds the row, and Correspondence rebuilds a schedule
 * from its own stored key.
 */
using Welririx.Core.Business;

namespace Welririx.Core.Correspondence
{
    /// <summary>
    /// A scheduled run of a correspondence process, with its parameter XML and the
    /// correspondences it produced.
    /// </summary>
    public class CorrespondenceSchedule : Component, ICorrespondenceSchedule
    {
        private readonly ComponentData m_objData;
        private CorrespondenceProcessSetup m_objProcessSetup;
        private ComponentCollection m_objCorrespondences;

        public CorrespondenceSchedule()
        {
            m_objData = new ComponentData(this, "CorrespondenceSchedule", "CorrespondenceScheduleKey");
        }

        public override IComponentData UnderlyingDataStore
        {
            get { return m_objData; }
        }

        public int CorrespondenceScheduleKey
        {
            get { return PrimaryKey; }
            // Correspondence.Add and Update copy this value into the correspondence's stored
            // schedule key.
            set { PrimaryKey = value; }
        }

        public string XMLParameterList
        {
            get { return Converter.CastToString(m_objData["XMLParameterList"]); }
            set { m_objData["XMLParameterList"] = value; }
        }

        internal int CorrespondenceProcessSetupKey
        {
            set { m_objData["CorrespondenceProcessSetupKey"] = value; }
        }

        /// <summary>
        /// The schedule's process setup, loaded on first use.
        /// </summary>
        public ICorrespondenceProcessSetup CorrespondenceProcessSetup
        {
            get
            {
                if (m_objProcessSetup == null)
                {
                    m_objProcessSetup = new CorrespondenceProcessSetup { UserInfo = UserInfo, PrimaryKey = Converter.CastToInt(m_objData["CorrespondenceProcessSetupKey"]) };
                    // LoadByKey's Result is not kept, so callers should check IsLoaded on the
                    // returned setup. The setup is cached and is not loaded again.
                    m_objProcessSetup.LoadByKey();
                }
                return m_objProcessSetup;
            }
        }

        /// <summary>
        /// The schedule's correspondences, loaded on first use.
        /// </summary>
        public IComponentCollection Correspondences
        {
            get
            {
                // Unlike Correspondence.CorrespondenceDetails, this loads without checking
                // IsLoaded. The collection is cached, so correspondences saved after the first
                // read are not picked up.
                if (m_objCorrespondences == null)
                    m_objCorrespondences = ComponentData.LoadChildren<Correspondence>(this, "Correspondence", "CorrespondenceKey", "CorrespondenceScheduleKey");
                return m_objCorrespondences;
            }
        }
    }
}
