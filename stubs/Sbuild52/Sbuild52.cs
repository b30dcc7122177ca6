// Stand-in for the vendor assembly Sbuild52.dll. ObjectScriptCompiler adds it to the references of
// every object script compiled at run time (003_ElveRoPG5/src/ObjectScript/ObjectScriptCompiler.cs),
// so it has to exist beside TalbeNor.dll; no script of the shipped templates names a type from it,
// so it holds none. Its project also builds the native Sasm52 stand-in (stubs/Sasm52).
namespace Sbuild52
{
}
