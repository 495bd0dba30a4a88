// Stand-in for the host framework's architecture layer: the kernel, its elements and the
// function services that the host calls.
namespace ArchitectureLayer.Architecture {
    using System.Linq;

    /// <summary>
    /// An element of the host's architecture.
    /// </summary>
    public interface IArchitectureElement {
        Kernel Kernel { get; }
    }

    /// <summary>
    /// The host's kernel: it holds the host's elements, here its functions manager.
    /// </summary>
    public class Kernel {
        public Kernel() {
            this.ElementsProvider = new ElementsProvider(new DD.FM.Architecture.FunctionsManagerBrick());
        }

        public ElementsProvider ElementsProvider { get; private set; }
    }

    /// <summary>
    /// Finds the kernel's elements; the stand-in holds one element a type, so the type finds it.
    /// </summary>
    public class ElementsProvider {
        private readonly object[] elements;

        public ElementsProvider(params object[] elements) {
            this.elements = elements;
        }

        public T GetElement<T>(string path) {
            return this.elements.OfType<T>().First();
        }
    }
}

namespace ArchitectureLayer.Services {
    using ArchitectureLayer.Architecture;

    /// <summary>
    /// A function that the host calls on an element of its architecture.
    /// </summary>
    public abstract class FunctionService {
        protected readonly Kernel kernel;

        protected FunctionService(string functionModelId, string serviceId, IArchitectureElement owner) {
            this.kernel = owner.Kernel;
        }

        public bool Execute() {
            return this.ExecuteFunction();
        }

        protected abstract bool ExecuteFunction();
    }
}
