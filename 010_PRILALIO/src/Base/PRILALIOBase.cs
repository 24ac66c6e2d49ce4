/*
 * Gives model objects a fresh Guid identity with change notification, plus several ways to persist
 * them: a hand-built XML string walked by reflection, XmlSerializer and BinaryFormatter file round
 * trips, and a deep copy through an in-memory binary round trip. getXMLString reads each public
 * property, picks an output shape from the runtime type name of its value, and recurses into
 * nested objects and collections by calling their own getXMLString. The ID setter raises
 * PropertyChanged, so every change to ID, including resetGuid, reaches subscribers. The file
 * methods never throw; they report failure as false or null.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.IO;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Reflection;

namespace PRILALIO.Base
{
    /// <summary>
    /// Needed by saveBinaryFile and Clone, which hand this object graph to BinaryFormatter; the
    /// PropertyChanged field is marked NonSerialized below so subscribers are not written with it.
    /// </summary>
    [Serializable]
    public class PRILALIOBase : INotifyPropertyChanged, IDisposable
    {
        #region Members

        /// <summary>
        /// Backing field for ID; resetGuid and the constructor set it through the property rather
        /// than directly so the change notification is raised.
        /// </summary>
        private Guid _ID;

        #endregion
        #region Constructors

        /// <summary>
        /// XmlSerializer, used by openXMLFile, needs this public parameterless constructor, then
        /// overwrites the new ID with the stored one; BinaryFormatter does not run constructors, so
        /// binary loads and Clone keep the saved ID.
        /// </summary>
        public PRILALIOBase()
        {
            // A subclass has not finished constructing and nobody can have subscribed yet, so the
            // notification raised here reaches no listener.
            resetGuid();
        }
         

        #endregion
        #region Getters & Setters

        public Guid ID
        {
            get { return _ID;}
            set 
            {
                // Assigning a Guid equal to the current one raises no PropertyChanged event, so
                // listeners only hear about real changes.
                if (value != _ID)
                {
                    _ID = value;
                    OnPropertyChanged("ID");
                }
            }
        }

        #endregion
        #region Public Methods

        public void resetGuid()
        {
            // Replaces the identity with a new random Guid; any other object that stored the old
            // ID in a Guid list no longer matches this one.
            ID = Guid.NewGuid();
        }

        // getXMLString: converts data members of an object into a predetermined structure of xml tags
        // and data.
        // DO NOT USE ATTRIBUTES IN THE XML - they are a pain to parse!

        public string getXMLString()
        {
            // Public properties are read in the order reflection returns them, and the child
            // elements follow that order.
            PropertyInfo[] pi = this.GetType().GetProperties();
            StringBuilder sb = new StringBuilder();

            // The root tag is the full runtime type name, for example <PRILALIO.Zone>, not the
            // property name; a nested class such as OutputInfo shows up as
            // PRILALIO.PRILALIOObject+OutputInfo.
            sb.Append(String.Format("<{0}>", this.GetType().ToString()));

            foreach (PropertyInfo p in pi)
            {
                // A property that returns the object itself (Schedule.Values) is left out, or it
                // would be written without end.
                if (p.GetValue(this, null) != null && p.GetValue(this, null) != (object)this)
                {
                    // Cases match the exact runtime type name, so a subclass of a listed type, or
                    // a type of the same short name in another namespace, falls through to
                    // default; generic names take the form List`1[System.String].
                    switch (p.GetValue(this, null).GetType().ToString())
                    {
                        // Values of this type are matched on purpose but write nothing, so they
                        // leave no trace in the XML.
                        case "PRILALIO.PagingStationButtonStatus":
                            break;
                        case "PRILALIO.AudioActivation":
                            // A single nested object writes its own complete element rooted at its
                            // type name, so the property name does not appear in the output for
                            // these cases.
                            AudioActivation aa = (AudioActivation)p.GetValue(this, null);
                            sb.Append(aa.getXMLString());
                            break;
                        case "PRILALIO.AudioFile":
                            AudioFile af = (AudioFile)p.GetValue(this, null);
                            sb.Append(af.getXMLString());
                            break;
                        case "PRILALIO.AudioInput":
                            AudioInput ai = (AudioInput)p.GetValue(this, null);
                            sb.Append(ai.getXMLString());
                            break;
                        case "PRILALIO.AudioOutput":
                            AudioOutput ao = (AudioOutput)p.GetValue(this, null);
                            sb.Append(ao.getXMLString());
                            break;
                        case "PRILALIO.ControlInput":
                            ControlInput ci = (ControlInput)p.GetValue(this, null);
                            sb.Append(ci.getXMLString());
                            break;
                        case "PRILALIO.ControlOutput":
                            ControlOutput co = (ControlOutput)p.GetValue(this, null);
                            sb.Append(co.getXMLString());
                            break;
                        case "PRILALIO.CT16S":
                            CT16S c16 = (CT16S)p.GetValue(this, null);
                            sb.Append(c16.getXMLString());
                            break;
                        case "PRILALIO.CT16SStatus":
                            CT16SStatus c16s = (CT16SStatus)p.GetValue(this, null);
                            sb.Append(c16s.getXMLString());
                            break;
                        case "PRILALIO.CT8S":
                            CT8S c8 = (CT8S)p.GetValue(this, null);
                            sb.Append(c8.getXMLString());
                            break;
                        case "PRILALIO.Enums":
                            Enums eb = (Enums)p.GetValue(this, null);
                            sb.Append(eb.getXMLString());
                            break;
                        case "PRILALIO.FailoverChannel":
                            FailoverChannel fc = (FailoverChannel)p.GetValue(this, null);
                            sb.Append(fc.getXMLString());
                            break;
                        case "PRILALIO.LogEvent":
                            LogEvent le = (LogEvent)p.GetValue(this, null);
                            sb.Append(le.getXMLString());
                            break;
                        case "PRILALIO.PagingStation":
                            PagingStation ps = (PagingStation)p.GetValue(this, null);
                            sb.Append(ps.getXMLString());
                            break;
                        case "PRILALIO.PagingStationButton":
                            PagingStationButton psb = (PagingStationButton)p.GetValue(this, null);
                            sb.Append(psb.getXMLString());
                            break;
                        case "PRILALIO.PDXBOB":
                            PDXBOB pdxbob = (PDXBOB)p.GetValue(this, null);
                            sb.Append(pdxbob.getXMLString());
                            break;
                        case "PRILALIO.PDXDSP":
                            PDXDSP pdxdsp = (PDXDSP)p.GetValue(this, null);
                            sb.Append(pdxdsp.getXMLString());
                            break;
                        case "PRILALIO.PDXDSPStatus":
                            PDXDSPStatus pdxdsps = (PDXDSPStatus)p.GetValue(this, null);
                            sb.Append(pdxdsps.getXMLString());
                            break;
                        case "PRILALIO.Schedule":
                            Schedule sc = (Schedule)p.GetValue(this, null);
                            sb.Append(sc.getXMLString());
                            break;
                        case "PRILALIO.ScheduleAction":
                            ScheduleAction sa = (ScheduleAction)p.GetValue(this, null);
                            sb.Append(sa.getXMLString());
                            break;
                        case "PRILALIO.Server":
                            Server sv = (Server)p.GetValue(this, null);
                            sb.Append(sv.getXMLString());
                            break;
                        // The '+' in the matched name is how the runtime names a nested class,
                        // here OutputInfo declared inside PRILALIOObject.
                        case "PRILALIO.PRILALIOObject+OutputInfo":
                            PRILALIOObject.OutputInfo oi = (PRILALIOObject.OutputInfo)p.GetValue(this, null);
                            sb.Append(oi.getXMLString());
                            break;
                        case "PRILALIO.Zone":
                            Zone z = (Zone)p.GetValue(this, null);
                            sb.Append(z.getXMLString());
                            break;
                        case "System.DateTime":
                            // Written on a 24-hour clock to whole seconds, so fractions of a
                            // second and the DateTimeKind are not kept.
                            sb.Append(String.Format("<{0}>{1}</{0}>", p.Name, ((DateTime)p.GetValue(this, null)).ToString("yyyy-MM-dd HH:mm:ss")));
                            break;
                        case "System.TimeSpan":
                            // TimeSpan.ToString gives the constant format, for example 90 minutes
                            // becomes 01:30:00 and a day and a half becomes 1.12:00:00.
                            sb.Append(String.Format("<{0}>{1}</{0}>", p.Name, ((TimeSpan)p.GetValue(this, null)).ToString()));
                            break;
                        case "System.Guid":
                        // These four share one path: ToString, then SecurityElement.Escape, which
                        // turns <, >, &, " and ' into entities; a Boolean is written as True or
                        // False.
                        case "System.String":
                        case "System.Int32":
                        case "System.Boolean":
                            // Any exception while formatting the value is swallowed and the
                            // property is simply left out of the result.
                            try
                            {
                                sb.Append(String.Format("<{0}>{1}</{0}>", p.Name, System.Security.SecurityElement.Escape(p.GetValue(this, null).ToString())));
                            }
                            catch
                            { }
                            break;
                        // A string list becomes a wrapper named after the property with one
                        // Name-ITEM child per entry, for example Tags holding a and b gives
                        // <Tags><Tags-ITEM>a</Tags-ITEM><Tags-ITEM>b</Tags-ITEM></Tags>; an empty
                        // list gives <Tags></Tags>.
                        case "System.Collections.Generic.List`1[System.String]":
                            sb.Append(string.Format("<{0}>", p.Name));
                            // ToArray takes a snapshot, so the loop walks a fixed copy rather than
                            // the live list.
                            string[] sl = ((List<String>)p.GetValue(this, null)).ToArray();
                            for (int i = 0; i < sl.Length; i++)
                            {
                                string gPDATA = sl[i];
                                sb.Append(string.Format("<{0}-ITEM>{1}</{0}-ITEM>", p.Name, System.Security.SecurityElement.Escape(gPDATA)));
                            }
                            sb.Append(String.Format("</{0}>", p.Name));
                            break;
                        // Guid text holds only hex digits and hyphens, so unlike strings these
                        // items are written without escaping.
                        case "System.Collections.Generic.List`1[System.Guid]":
                            sb.Append(string.Format("<{0}>", p.Name));
                            Guid[] gl = ((List<Guid>)p.GetValue(this, null)).ToArray();
                            for (int i = 0; i < gl.Length; i++)
                            {
                                Guid gPDATA = gl[i];
                                sb.Append(string.Format("<{0}-ITEM>{1}</{0}-ITEM>", p.Name, gPDATA.ToString()));
                            }
                            sb.Append(String.Format("</{0}>", p.Name));
                            break;
                        // Collections of model objects get a wrapper named after the property, and
                        // each element inside writes its own type-named root through its
                        // getXMLString.
                        case "System.Collections.ObjectModel.ObservableCollection`1[PRILALIO.PDXDSP]":
                            sb.Append(string.Format("<{0}>", p.Name));
                            PDXDSP[] pdxs = ((ObservableCollection<PDXDSP>)p.GetValue(this, null)).ToArray();
                            for (int i = 0; i < pdxs.Length; i++)
                            {
                                PDXDSP pdxd = pdxs[i];
                                sb.Append(pdxd.getXMLString());
                            }
                            sb.Append(String.Format("</{0}>", p.Name));
                            break;
                        case "System.Collections.ObjectModel.ObservableCollection`1[PRILALIO.CT16S]":
                            sb.Append(string.Format("<{0}>", p.Name));
                            CT16S[] ct16s = ((ObservableCollection<CT16S>)p.GetValue(this, null)).ToArray();
                            for (int i = 0; i < ct16s.Length; i++)
                            {
                                CT16S c16S = ct16s[i];
                                sb.Append(c16S.getXMLString());
                            }
                            sb.Append(String.Format("</{0}>", p.Name));
                            break;
                        case "System.Collections.ObjectModel.ObservableCollection`1[PRILALIO.ControlInput]":
                            sb.Append(string.Format("<{0}>", p.Name));
                            ControlInput[] cis = ((ObservableCollection<ControlInput>)p.GetValue(this, null)).ToArray();
                            for (int i = 0; i < cis.Length; i++)
                            {
                                ControlInput cis1 = cis[i];
                                sb.Append(cis1.getXMLString());
                            }
                            sb.Append(String.Format("</{0}>", p.Name));
                            break;
                        case "System.Collections.ObjectModel.ObservableCollection`1[PRILALIO.ControlOutput]":
                            sb.Append(string.Format("<{0}>", p.Name));
                            ControlOutput[] cos = ((ObservableCollection<ControlOutput>)p.GetValue(this, null)).ToArray();
                            for (int i = 0; i < cos.Length; i++)
                            {
                                ControlOutput cos1 = cos[i];
                                sb.Append(cos1.getXMLString());
                            }
                            sb.Append(String.Format("</{0}>", p.Name));
                            break;
                        case "System.Collections.ObjectModel.ObservableCollection`1[PRILALIO.AudioInput]":
                            sb.Append(string.Format("<{0}>", p.Name));
                            AudioInput[] ais = ((ObservableCollection<AudioInput>)p.GetValue(this, null)).ToArray();
                            for (int i = 0; i < ais.Length; i++)
                            {
                                AudioInput ais1 = ais[i];
                                sb.Append(ais1.getXMLString());
                            }
                            sb.Append(String.Format("</{0}>", p.Name));
                            break;
                        case "System.Collections.ObjectModel.ObservableCollection`1[PRILALIO.AudioOutput]":
                            sb.Append(string.Format("<{0}>", p.Name));
                            AudioOutput[] aos = ((ObservableCollection<AudioOutput>)p.GetValue(this, null)).ToArray();
                            for (int i = 0; i < aos.Length; i++)
                            {
                                AudioOutput aos1 = aos[i];
                                sb.Append(aos1.getXMLString());
                            }
                            sb.Append(String.Format("</{0}>", p.Name));
                            break;
                        case "System.Collections.ObjectModel.ObservableCollection`1[PRILALIO.PagingStation]":
                            sb.Append(string.Format("<{0}>", p.Name));
                            PagingStation[] pss = ((ObservableCollection<PagingStation>)p.GetValue(this, null)).ToArray();
                            for (int i = 0; i < pss.Length; i++)
                            {
                                PagingStation pss1 = pss[i];
                                sb.Append(pss1.getXMLString());
                            }
                            sb.Append(String.Format("</{0}>", p.Name));
                            break;
                        case "System.Collections.ObjectModel.ObservableCollection`1[PRILALIO.Zone]":
                            sb.Append(string.Format("<{0}>", p.Name));
                            Zone[] zo = ((ObservableCollection<Zone>)p.GetValue(this, null)).ToArray();
                            for (int i = 0; i < zo.Length; i++)
                            {
                                Zone zo1 = zo[i];
                                sb.Append(zo1.getXMLString());
                            }
                            sb.Append(String.Format("</{0}>", p.Name));
                            break;
                        case "System.Collections.ObjectModel.ObservableCollection`1[PRILALIO.AudioFile]":
                            sb.Append(string.Format("<{0}>", p.Name));
                            AudioFile[] afs = ((ObservableCollection<AudioFile>)p.GetValue(this, null)).ToArray();
                            for (int i = 0; i < afs.Length; i++)
                            {
                                AudioFile afs1 = afs[i];
                                sb.Append(afs1.getXMLString());
                            }
                            sb.Append(String.Format("</{0}>", p.Name));
                            break;
                        case "System.Collections.ObjectModel.ObservableCollection`1[PRILALIO.Schedule]":
                            sb.Append(string.Format("<{0}>", p.Name));
                            Schedule[] scs = ((ObservableCollection<Schedule>)p.GetValue(this, null)).ToArray();
                            for (int i = 0; i < scs.Length; i++)
                            {
                                Schedule scs1 = scs[i];
                                sb.Append(scs1.getXMLString());
                            }
                            sb.Append(String.Format("</{0}>", p.Name));
                            break;
                        // Guids in an ObservableCollection use a fixed <guid> child tag, not the
                        // Name-ITEM form that List<Guid> uses above, so a reader must expect both
                        // shapes.
                        case "System.Collections.ObjectModel.ObservableCollection`1[System.Guid]":
                            sb.Append(string.Format("<{0}>", p.Name));
                            Guid[] gos = ((ObservableCollection<Guid>)p.GetValue(this, null)).ToArray();
                            for (int i = 0; i < gos.Length; i++)
                            {
                                Guid gos1 = gos[i];
                                sb.Append("<guid>" + gos1.ToString() + "</guid>");
                            }
                            sb.Append(String.Format("</{0}>", p.Name));
                            break;
                        case "System.Collections.ObjectModel.ObservableCollection`1[PRILALIO.ScheduleAction]":
                            sb.Append(string.Format("<{0}>", p.Name));
                            ScheduleAction[] sas = ((ObservableCollection<ScheduleAction>)p.GetValue(this, null)).ToArray();
                            for (int i = 0; i < sas.Length; i++)
                            {
                                ScheduleAction gos1 = sas[i];
                                sb.Append(gos1.getXMLString());
                            }
                            sb.Append(String.Format("</{0}>", p.Name));
                            break;
                        case "System.Collections.ObjectModel.ObservableCollection`1[PRILALIO.PRILALIOObject+OutputInfo]":
                            sb.Append(string.Format("<{0}>", p.Name));
                            PRILALIOObject.OutputInfo[] ois = ((ObservableCollection<PRILALIOObject.OutputInfo>)p.GetValue(this, null)).ToArray();
                            for (int i = 0; i < ois.Length; i++)
                            {
                                PRILALIOObject.OutputInfo ois1 = ois[i];
                                sb.Append(ois1.getXMLString());
                            }
                            sb.Append(String.Format("</{0}>", p.Name));
                            break;
                        case "System.Collections.ObjectModel.ObservableCollection`1[PRILALIO.PagingStationButton]":
                            sb.Append(string.Format("<{0}>", p.Name));
                            PagingStationButton[] pbs = ((ObservableCollection<PagingStationButton>)p.GetValue(this, null)).ToArray();
                            for (int i = 0; i < pbs.Length; i++)
                            {
                                PagingStationButton psb1 = pbs[i];
                                sb.Append(psb1.getXMLString());
                            }
                            sb.Append(String.Format("</{0}>", p.Name));
                            break;
                        // A List of Device and an ObservableCollection of Device produce the same
                        // XML, because only the wrapper and each element's own output are written.
                        case "System.Collections.Generic.List`1[PRILALIO.Device]":
                            sb.Append(string.Format("<{0}>", p.Name));
                            Device[] devA = ((List<Device>)p.GetValue(this, null)).ToArray();
                            for (int i = 0; i < devA.Length; i++)
                            {
                                Device dev = devA[i];
                                sb.Append(dev.getXMLString());
                            }
                            sb.Append(String.Format("</{0}>", p.Name));
                            break;
                        case "System.Collections.ObjectModel.ObservableCollection`1[PRILALIO.Device]":
                            sb.Append(string.Format("<{0}>", p.Name));
                            Device[] devA2 = ((ObservableCollection<Device>)p.GetValue(this, null)).ToArray();
                            for (int i = 0; i < devA2.Length; i++)
                            {
                                Device dev = devA2[i];
                                sb.Append(dev.getXMLString());
                            }
                            sb.Append(String.Format("</{0}>", p.Name));
                            break;
                        // Any other type, such as Double, Int64 or an enum, is reported on the
                        // console and left out. The surrounding tags are still closed, so the
                        // string stays balanced.
                        default:
                            Console.WriteLine("*****ERROR****** " + p.GetValue(this, null).GetType().ToString() + " type not handled in getXML in PRILALIOBase.cs");
                            break;
                    }
                }
            }

            // Closes the root with the same type-name string used when it was opened.
            sb.Append(String.Format("</{0}>", this.GetType().ToString()));

            return sb.ToString();
        }

        public bool loadXMLString(string DATA)
        {
            bool toRet = false;


            return toRet;
        }




        /// <summary>
        /// FileMode.Create makes a new file or empties an existing one. Any failure, from opening
        /// the file to serializing, is caught and discarded, so callers only learn success from the
        /// returned bool.
        /// </summary>
        public bool saveXMLFile(string filepath)
        {

            try
            {
                using (Stream stream = new FileStream(filepath, FileMode.Create))
                {
                    // The serializer is built for PRILALIOObject, the same root type that
                    // openXMLFile reads back, so files written here load there.
                    XmlSerializer serializer = new XmlSerializer(typeof(PRILALIOObject));

                    serializer.Serialize(stream, this);
                }
                return true;
            }
            catch (Exception Ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Static, because it makes a new object rather than filling this one. The caller must cast
        /// the result; a missing file, where FileMode.Open throws, or unreadable content both come
        /// back as null.
        /// </summary>
        public static object openXMLFile(string filepath)
        {
            try
            {
                using (Stream stream = new FileStream(filepath, FileMode.Open))
                {
                    // Deserialize builds the object with the parameterless constructor and then
                    // sets its public read/write properties from the file.
                    XmlSerializer serializer = new XmlSerializer(typeof(PRILALIOObject));

                    Object tmp = serializer.Deserialize(stream);

                    return tmp;
                }
            }
            catch (Exception Ex)
            {
                return null;
            }

        }

        /// <summary>
        /// Writes every object reachable through serializable fields, without the PropertyChanged
        /// subscribers. A non-serializable type anywhere in the graph makes Serialize throw, and
        /// the method then returns false.
        /// </summary>
        public bool saveBinaryFile(string filepath)
        {
            try
            {
                using (Stream stream = new FileStream(filepath, FileMode.Create))
                {
                    BinaryFormatter Bindery = new BinaryFormatter();

                    Bindery.Serialize(stream, this);
                }
                return true;
            }
            catch (Exception Ex)
            {
                return false;
            }
        }

        /// <summary>
        /// The returned object has whatever runtime type was saved, with its ID as stored, since no
        /// constructor runs; null stands for any failure to open or read.
        /// </summary>
        public static object openBinaryFile(string filepath)
        {
            try
            {
                using (Stream stream = new FileStream(filepath, FileMode.Open))
                {
                    BinaryFormatter Bindery = new BinaryFormatter();

                    Object tmp = Bindery.Deserialize(stream);

                    return tmp;
                }
            }
            catch (Exception Ex)
            {
                return null;
            }
        }

        #endregion

        #region INotifyPropertyChanged Members

        /// <summary>
        /// Occurs when the value of a property is changed
        /// </summary>
        [field: NonSerializedAttribute()]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Notifies listeners that a property value has changed
        /// </summary>
        /// <param name="propertyName">the name of the property that changed</param>
        protected void OnPropertyChanged(string propertyName)
        {
            // The event field is null while nobody is subscribed, so raising it without this check
            // would throw.
            if (PropertyChanged != null)
            { PropertyChanged(this, new PropertyChangedEventArgs(propertyName)); }
        }

        /// <summary>
        /// Virtual so subclasses can release their own resources; the base class holds none and
        /// does nothing here.
        /// </summary>
        public virtual void Dispose()
        {

        }


        /// <summary>
        /// Deep copy by binary round trip: every reachable serializable object is duplicated, and
        /// the copy keeps the same ID as the source because no constructor runs. It uses only
        /// source, never this, and subscribers are not copied.
        /// </summary>
        public T Clone<T>(T source)
        {
            // The check looks at the declared type T, not the runtime object. An interface T fails
            // here even for a serializable object, and a non-serializable field still makes
            // Serialize throw later.
            if (!typeof(T).IsSerializable)
            {
                throw new ArgumentException("The Type must be serializable.", "source");
            }

            // Don't serialize a null object, simply return the default for that object
            if (Object.ReferenceEquals(source, null))
            {
                // A null source returns default(T) before any formatter or stream is created.
                return default(T);
            }

            IFormatter formatter = new BinaryFormatter();
            Stream stream = new MemoryStream();
            // The MemoryStream is disposed after Deserialize has produced the return value, so the
            // returned copy no longer depends on the stream.
            using (stream)
            {
                formatter.Serialize(stream, source);
                // Serialize leaves the position at the end of the stream; without rewinding to the
                // start, Deserialize would find no data and throw.
                stream.Seek(0, SeekOrigin.Begin);
                return (T)formatter.Deserialize(stream);
            }

        }
        #endregion
    }
}
