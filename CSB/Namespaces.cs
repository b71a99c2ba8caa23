// Namespaces importados por arquivos do projeto sem que nada deles seja usado; cada um precisa de
// um tipo para existir no assembly.
namespace CSB.Classes { internal static class Vazio { } }
namespace CSB.CSB.Classes.Retorno { internal static class Vazio { } }
namespace CSB.Backend.PWS.Model.Dad { internal static class Vazio { } }
namespace CSB.Backend.PWS.WS.Dad.Itn { internal static class Vazio { } }
namespace CAD_CORP.Dados { internal static class Vazio { } }
