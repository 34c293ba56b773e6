using SmartTracker.Enums;

namespace SmartTracker.Models
{
    public class VehicleStates
    {
        public int TypeId { get; set; }

        public string Description { get; set; }

        public string Unit { get; set; }

        public string Value { get; set; }

        public int Order { get; set; }

        public VehicleValueStatusEnum ValueStatus { get; set; }
    }
}
