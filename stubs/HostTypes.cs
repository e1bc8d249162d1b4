// Stand-in for the native host engine's types that Module1 names. The host application
// defines them in its own native code; Module1 only passes pointers to them and reads fields
// at fixed offsets, so here they are opaque, empty unmanaged structs.

internal struct ActivateCheck { } internal struct Atom { } internal struct AutoString { }
internal struct BRAVIRADocument { } internal struct BRAVIRAView { }
internal struct C3DFFAtomType { } internal struct C3XColorRGBA { } internal struct C3XDocument { }
internal struct C3XToMacroMol { } internal struct CCmdUI { } internal struct CguiStructureBar { }
internal struct CguiStructureCDPanel { } internal struct ColorSpectra { }
internal struct DensityCube { } internal struct EditableModelView { } internal struct ExCDXProp { }
internal struct ExColor { } internal struct ExFont { } internal struct ExMacroMol { }
internal struct GXNDX { } internal struct Grid3D { } internal struct IChem3DSurface { }
internal struct MODensityCube { } internal struct ModelFragment { } internal struct ModelGroup { }
internal struct ModelObject { } internal struct ModelSelectionState { }
internal struct OrbitalSurface { } internal struct Surface { }
internal struct SurfaceDensityCube { } internal struct ViewableModel { }
internal struct csTimeout { } internal struct csTimeout_Base { } internal struct csTimer { }
internal struct csTimerCPUExpensive { } internal struct aby { } internal struct la { }
internal struct ln { } internal struct lo { } internal struct mo { } internal struct na { }
internal struct nc { } internal struct nd { } internal struct nh { } internal struct ni { }
internal struct nj { } internal struct nm { } internal struct oa { } internal struct NamedValue { }
internal struct NamedValueList { } internal struct DoubleValue { } internal struct BoolValue { }
internal struct ExObject { internal enum ObjectType { Color, Font, CDXProp } }
internal struct ValType { internal enum Type { } }
internal struct CGXBCurrencyEdit { internal struct tagSelData { } }
internal struct c3dGetNextAtom { internal struct RECT2D { } }
internal struct MM2ArrayPoint3D { internal struct Point3d { } }

namespace std
{
    internal struct aaf { } internal struct aag { } internal struct aah { } internal struct aai { }
    internal struct aaj { } internal struct aak { } internal struct aao { } internal struct aap { }
    internal struct abz { } internal struct aca { } internal struct agz { } internal struct bew { }
    internal struct ed { } internal struct fx { } internal struct kz { }
    internal struct lq { } internal struct ls { } internal struct nb { } internal struct nf { }
    internal struct ng { } internal struct nk { } internal struct nl { } internal struct nn { }
    internal struct no { } internal struct ns { } internal struct nu { } internal struct nz { }
    internal struct of { } internal struct og { } internal struct oh { } internal struct oi { }
    internal struct oj { } internal struct ou { } internal struct ph { } internal struct qt { }
    internal struct qu { } internal struct qy { } internal struct ra { } internal struct rr { }
    /// <summary>
    /// basic_string here is an empty struct with no characters or length, unlike the C++ standard
    /// library's basic_string, which holds a character sequence.
    /// </summary>
    internal struct se { } internal struct vp { } internal struct basic_string { }
}

namespace cs { internal struct lm { } }
namespace ATL { internal struct nw { } }
namespace msclr.interop.details { internal struct char_buffer { } }

// The holders of GCHandles to managed objects.
internal struct AutoDockUIHandle { } internal struct AutoDockStatusHandle { }
internal struct RegexHandle { } internal struct GeneralSettingsHandle { }
internal struct EventHandlerHandle { } internal struct AutoDockResultsHandle { }

// Managed types of another host assembly, held by Module1 through GCHandles.
namespace LanveTec
{
    internal class AutoDockUI { }
    internal class AutoDockStatus { }
    internal class AD_General { }
    internal class AutoDockResults { }
}

internal class AutoDockEventHandler { }
