// Namespaces the scripts import but take nothing from; they only need to exist.
namespace zentalin.Substance { }
namespace UI.Speed { }
namespace UI.GPS { }
namespace UI.Task { }
namespace UI.BloodUI { }
