// Own namespaces that first-commit files import with `using` but from which nothing is used.
namespace NP.Utility { }
namespace HanakoEtude { }
namespace CoreScriptFunction { }
namespace CoreSystem.SessionVariable.UserDataSet { }
namespace CoreSystem.ButtonHandler { }
namespace CoreSystem.SoundControl { }
