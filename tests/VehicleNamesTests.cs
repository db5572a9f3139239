/*
 * Tests vehicle name lookup: after populating, a known id and an unknown id both come back
 * unchanged.
 */
using Xunit;

namespace GTAV_Handler.Tests
{
    public class VehicleNamesTests
    {
        [Fact]
        public void GetVehicleName_GivesBackTheIdAsTheNameToShow()
        {
            vehicleNames.populateVehicles();

            Assert.Equal("ADDER", vehicleNames.getVehicleName("ADDER"));
            // An unknown id is expected back as given, not as an empty string or null.
            Assert.Equal("NOTAVEHICLE", vehicleNames.getVehicleName("NOTAVEHICLE"));
        }
    }
}
