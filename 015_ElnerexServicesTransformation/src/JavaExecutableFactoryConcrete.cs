/*
 * Default factory: every Factory call returns a new JavaExecutableConcrete, which starts the real
 * process.
 */
namespace Elnerex.Services.Transformation {
	public class JavaExecutableFactoryConcrete : IJavaExecutableFactory {
		public IJavaExecutable Factory() {
			return new JavaExecutableConcrete();
		}
	}
}
