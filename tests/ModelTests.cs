/*
 * Tests the design model outside any server. BuildDesign builds a small design that passes
 * validation, and the server tests reuse it as well. The tests then break validation on purpose,
 * check the device counts derived from the channel count and the failover and EN54 switches, save
 * and reopen the design as a binary file, track the dirty flag when IPs change and inspect the XML
 * text. EventLogTests checks the per-type filter, the event cap and the backup that a second save
 * leaves behind.
 */
using System;
using System.IO;
using System.Linq;
using PRILALIO;
using PRILALIO.Base;
using Xunit;

namespace Tests
{
    public class DesignTests
    {
        /// <summary>
        /// A design as the wizard builds it: a DSP with its inputs and outputs, one output per
        /// channel, a zone on the first output, a paging station, a message and a schedule that
        /// plays it in the zone.
        /// </summary>
        internal static PRILALIOObject BuildDesign()
        {
            // Four channels give four outputs below, one for each channel.
            var design = new PRILALIOObject { Name = "Terminal", Channels = 4 };
            design.PDXDSPs.Add(new PDXDSP("PDP-DSP 1", 1));
            design.PDXDSPs[0].PopulateInputOutputs();
            for (int channel = 0; channel < design.Channels; channel++)
                design.Outputs.Add(new AudioOutput("System Output " + (channel + 1), 0, channel, 1, channel + 1));
            var zone = new Zone("Lobby");
            // updateOutputInfoList fills OutputInfoList from the outputs, so it has to run before
            // the first entry can be selected.
            zone.updateOutputInfoList(design.Outputs);
            zone.OutputInfoList[0].IsSelected = true;
            design.Zones.Add(zone);
            design.PagingStations.Add(new PagingStation { Name = "Desk" });
            var file = new AudioFile("Welcome") { FileName = "welcome.wav", FileExtension = ".wav" };
            design.AudioFiles.Add(file);
            // The action refers to the audio file by ID and carries the design's file list;
            // TextInfo holds ten single-space strings.
            var action = new ScheduleAction { ScheduleActionType = ScheduleActionTypes.Playback, AudioFileID = file.ID, AudioFiles = design.AudioFiles, TextInfo = Enumerable.Repeat(" ", 10).ToArray() };
            // As with zones above, the info list must be filled before an entry can be selected.
            action.updateZoneInfoList(design.Zones);
            action.ZoneInfoList[0].IsSelected = true;
            var schedule = new Schedule("Morning");
            schedule.ScheduleActions.Add(action);
            design.Schedules.Add(schedule);
            return design;
        }

        [Fact]
        public void AWizardDesignValidatesAndItsFaultsAreReported()
        {
            var design = BuildDesign();
            Assert.True(design.Validate().IsValid);

            // Each addition below causes one of the four errors that are checked: Hall has no
            // output selected.
            var hall = new Zone("Hall");
            hall.updateOutputInfoList(design.Outputs);
            design.Zones.Add(hall);
            // "MORNING" clashes with "Morning", and "welcome" with "Welcome", so names are
            // compared without regard to case.
            design.Schedules.Add(new Schedule("MORNING") { ScheduleActions = { design.Schedules[0].ScheduleActions[0] } });
            design.AudioFiles.Add(new AudioFile("welcome") { FileName = "w.wav", FileExtension = ".wav" });
            // A paging station with no name gives PSUIAdd_NameRequired.
            design.PagingStations.Add(new PagingStation());

            var validation = design.Validate();
            Assert.False(validation.IsValid);
            Assert.Contains("Zone_Output_Is_Required|Hall", validation.Errors);
            Assert.Contains("Schedule_Need_Unique_Schedule_Name", validation.Errors);
            Assert.Contains("AudioFile_Error_Need_Unique_File_Name", validation.Errors);
            Assert.Contains("PSUIAdd_NameRequired", validation.Errors);
        }

        [Fact]
        public void DeviceCountsFollowTheChannelsAndTheFailoverChoices()
        {
            var design = new PRILALIOObject { Channels = 40, HasFailover = true };
            // With 40 channels and failover, the expected counts are 2 DSPs, 5 BOBs, 3 CT16S and
            // no amplifiers.
            Assert.Equal(new[] { 2, 5, 3, 0, 0 }, new[] { design.PDXDSPCount, design.PDXBOBCount, design.CT16SCount, design.PrimaryAmplifierCount, design.BackupAmplifierCount });

            // Turning on EN54 switches to CT8S and changes the counts to 5 CT16S with 20 primary
            // and 20 backup amplifiers.
            design.IsEN54 = true;
            Assert.True(design.UseCT8S);
            Assert.Equal(new[] { 5, 20, 20 }, new[] { design.CT16SCount, design.PrimaryAmplifierCount, design.BackupAmplifierCount });

            design.Mode_8_1 = true;
            // The 8:1 mode cuts the backup amplifiers from 20 to 3.
            Assert.Equal(3, design.BackupAmplifierCount);
        }

        [Fact]
        public void SavedDesignOpensEqual()
        {
            var design = BuildDesign();
            string path = Path.GetTempFileName();
            try
            {
                Assert.True(design.saveBinaryFile(path));
                // openBinaryFile returns the base type, so the as cast yields null for any other
                // type, which the NotNull check catches.
                var opened = PRILALIOBase.openBinaryFile(path) as PRILALIOObject;

                Assert.NotNull(opened);
                Assert.Equal(design.ID, opened.ID);
                Assert.Equal(design.Outputs.Select(o => o.ID), opened.Outputs.Select(o => o.ID));
                Assert.Equal(design.Zones.Select(z => z.ID), opened.Zones.Select(z => z.ID));
                Assert.Equal(design.Zones[0].OutputList, opened.Zones[0].OutputList);
                // Assert.Same shows that the opened zone points to the opened output object
                // itself, not to a separate copy.
                Assert.Same(opened.Outputs[0], opened.Zones[0].OutputInfoList[0].Output);
                Assert.Equal("Morning", opened.Schedules.Single().Name);
                Assert.Equal(design.AudioFiles[0].ID, opened.Schedules[0].ScheduleActions[0].AudioFileID);
                Assert.True(opened.Validate().IsValid);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void ClearingADevicesIPLeavesTheDesignToBeSaved()
        {
            var design = BuildDesign();
            design.Amplifiers.Add(new Amplifier("Amplifier 1", 1));
            design.GPZs.Add(new GPZ("GPZ 1", 1));
            // Each entry sets the IP of one kind of device, so the same check runs on a DSP, an
            // amplifier and a GPZ.
            var devices = new Action<string>[] { ip => design.PDXDSPs[0].IP = ip, ip => design.Amplifiers[0].IP = ip, ip => design.GPZs[0].IP = ip };
            foreach (var setIP in devices)
            {
                setIP("127.0.0.1");
                // The flag is cleared after setting the IP, so only the change to an empty string
                // can set it again.
                design.IsDirty = false;
                setIP("");
                Assert.True(design.IsDirty);
            }
        }

        [Fact]
        public void TheDesignXmlListsZonesWithTheirOutputs()
        {
            string xml = BuildDesign().getXMLString();

            int zone = xml.IndexOf("<PRILALIO.Zone><IsDirty>");
            Assert.True(zone > 0);
            // Cuts out the first zone's XML, up to its closing tag, so that outputs listed
            // elsewhere are not counted.
            string zoneXml = xml.Substring(zone, xml.IndexOf("</PRILALIO.Zone>", zone) - zone);
            Assert.Contains("<OutputInfoList><PRILALIO.PRILALIOObject+OutputInfo>", zoneXml);
            Assert.Contains("<Name>System Output 4</Name>", zoneXml);
            // Splitting on the entry tag gives one more piece than there are entries: 5 pieces
            // means 4 outputs, all listed even though only the first is selected.
            Assert.Equal(4, zoneXml.Split(new[] { "<PRILALIO.PRILALIOObject+OutputInfo>" }, StringSplitOptions.None).Length - 1);

            // A name with markup characters is escaped, and the text loads as the wizard loads it.
            var design = BuildDesign();
            design.Zones[0].Name = "Hall & <Bar>";
            var document = new System.Xml.XmlDocument();
            // "+" is not allowed in an XML element name, so the nested type name must be turned
            // into "." before LoadXml can parse the text.
            document.LoadXml(design.getXMLString().Replace("+", "."));
            // InnerText gives the name unescaped, which shows the ampersand and angle brackets
            // were escaped when written.
            Assert.Equal("Hall & <Bar>", document.SelectSingleNode("//PRILALIO.Zone/Name").InnerText);
        }
    }

    public class EventLogTests
    {
        [Fact]
        public void EntriesAreKeptByTypeUpToTheCapAndSurviveASave()
        {
            var log = new EventLog { MaxEvents = 3 };
            // Dropped, because debug entries are kept only while LogDebug is on.
            log.addDebugLogEvent("dropped: debug is off");
            log.addInfoLogEvent("one");
            log.addWarningLogEvent("two", "trace");
            log.addErrorLogEvent("three", "trace", "procedure");
            log.LogDebug = true;
            log.addDebugLogEvent("four");

            // The cap of 3 keeps the newest entries, so "one" is pushed out by "four".
            Assert.Equal(new[] { "two", "three", "four" }, log.Events.Select(e => e.Message));
            Assert.Equal(new[] { "Warning", "Error", "Debug" }, log.Events.Select(e => e.EventType.ToString()));

            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".LOG");
            try
            {
                Assert.True(log.SaveLogFile(path));
                log.addInfoLogEvent("five");
                // The second save leaves the first save's file as the .bak copy.
                Assert.True(log.SaveLogFile(path));

                var reloaded = (EventLog)PRILALIOBase.openBinaryFile(path);
                var backup = (EventLog)PRILALIOBase.openBinaryFile(path + ".bak");
                // The reloaded file holds "three", "four" and "five"; the backup still holds
                // "two", "three" and "four", and its second entry is "three", which carries the
                // procedure text.
                Assert.Equal(new[] { "three", "four", "five" }, reloaded.Events.Select(e => e.Message));
                Assert.Equal("procedure", backup.Events[1].Procedure);
            }
            finally
            {
                File.Delete(path);
                File.Delete(path + ".bak");
            }
        }
    }
}
