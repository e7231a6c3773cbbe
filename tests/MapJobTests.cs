/*
 * Checks that a locked map follows a simulated RMC fix and that the second demo menu draws a red
 * track.
 */
using Xunit;

namespace Tests
{
    [Collection("Host")]
    public class MapJobTests
    {
        [Fact]
        public void LockedMapFollowsTheFixAndDemoTrackIsDrawn()
        {
            string text = HostRun.Run("check chkMapLock on\nmenu menu_simulator_server\nclick btnNmea\n" +
                "type txtNmea $GPRMC,120000.00,A,4942.00000,N,09830.00000,W,5.0,45.0,150624,,,R*00\n" +
                "type txtInterval 1\nclick btnStartSim\nwait 1300\nclick btnStopSim\nback\nshow\nmenu menu_demo2\nwait 1200\nshow");
            string[] shows = text.Split("> show\n");
            Assert.Contains("toast: inf:Locks the map to the current zoom level and follows GPS", text);
            // 4942.00000 N and 09830.00000 W are 49°42' and 98°30', which give 49.7 and -98.5. The
            // bearing 45 matches the fix's 45.0 course.
            Assert.Contains("map: type 4, CameraPosition{target=lat/lng: (49.7,-98.5), zoom=20, tilt=0, bearing=45}", shows[1]);
            Assert.Contains("map: type 4, CameraPosition{target=lat/lng: (49.71068181,-98.52681058), zoom=20", shows[2]);
            Assert.Contains("map: Polyline", shows[2]);
            Assert.Contains("color #FFFF0000, width 3, z 1, visible", shows[2]);
        }
    }
}
