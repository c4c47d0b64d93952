using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Dralavex.Pos.Interfaces.Public;
using Dralavex.Pos.PlugInManager;
using Dralavex.Pos.PlugInManager.PlugInDescriptor;
using Xunit;

namespace Dralavex.Tests
{
    /// <summary>
    /// 004 as the host joins it: the plug-in made from run/PlugIns/FootMouse by its descriptor and wrapped in
    /// the host's PlugIn; the pedals the descriptor binds by default are pressed and released as
    /// PlugInController.Input does, and the SendInput stand-in logs what arrived (USER32_STANDIN_LOG).
    /// </summary>
    public class FootMouseHostTests
    {
        private static IAction BoundTo(PlugInDescriptor descriptor, IPlugIn plugIn, string input)
        {
            string actionName = descriptor.DefaultActivations.First(map => map.Unit == "XO 4 Unit")
                .Activations.First(activation => activation.InputName == input).ActionName;
            return plugIn.Actions.Cast<IAction>().First(action => action.ReferenceName == actionName);
        }

        [Fact]
        public void PedalPressAndReleaseSendTheBoundMouseButtonDownAndUp()
        {
            string folder = Path.GetFullPath(Path.Combine(Path.GetDirectoryName(typeof(PlugIn).Assembly.Location),
                "..", "..", "..", "run", "PlugIns", "FootMouse"));
            PlugInDescriptor descriptor = PlugInDescriptor.ReadDescriptor(folder, Path.Combine(folder, "footmouse.pos.xml"));
            descriptor.Assembly = Assembly.LoadFrom(Path.Combine(folder, descriptor.AssemblyFile));
            IPlugIn plugIn = new PlugIn((IPlugIn)descriptor.Assembly.CreateInstance(descriptor.Type), descriptor);
            plugIn.Load(1, null);
            string log = Path.GetTempFileName();
            Environment.SetEnvironmentVariable("USER32_STANDIN_LOG", log);
            try
            {
                foreach (string pedal in new[] { "West", "East" })
                {
                    IAction action = BoundTo(descriptor, plugIn, pedal);
                    // a held pedal repeats its press; only the first one and one release go out
                    action.Execute();
                    action.Execute();
                    action.Release();
                    action.Release();
                }

                Assert.Equal(new[] { "flags=0x0002", "flags=0x0004", "flags=0x0008", "flags=0x0010" },
                    File.ReadAllLines(log).Select(line => line.Split(' ')[2]));
            }
            finally
            {
                Environment.SetEnvironmentVariable("USER32_STANDIN_LOG", null);
                File.Delete(log);
            }
        }
    }
}
