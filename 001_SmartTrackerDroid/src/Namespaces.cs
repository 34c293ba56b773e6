// Namespaces the renderers import that hold no type.
namespace SmartTracker.Annotations { }
namespace SmartTracker.Interfaces { }
namespace SmartTracker.ViewModels.Messages { }
