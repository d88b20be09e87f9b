// Stand-in for the ReactiveUI.Fody weaver (ReactiveUI.Fody is not served).
// [Reactive] auto-property: the setter becomes this.RaiseAndSetIfChanged(ref <Name>k__BackingField, value, "Name").
// [ObservableAsProperty] property: gets a field "$Name" of type ObservableAsPropertyHelper<T>, which ToPropertyEx
// (ReactiveUI.Fody.Helpers) sets; the getter returns its Value, or the auto backing field (default) until then.
using System.Collections.Generic;
using System.Linq;
using Fody;
using Mono.Cecil;
using Mono.Cecil.Cil;
using Mono.Cecil.Rocks;

namespace ReactiveUI.Fody
{
    public class ModuleWeaver : BaseModuleWeaver
    {
        const string ReactiveAttribute = "ReactiveUI.Fody.Helpers.ReactiveAttribute";
        const string ObservableAsPropertyAttribute = "ReactiveUI.Fody.Helpers.ObservableAsPropertyAttribute";

        public override IEnumerable<string> GetAssembliesForScanning()
        {
            yield return "ReactiveUI";
        }

        public override void Execute()
        {
            var raiseAndSetIfChanged = ModuleDefinition.ImportReference(
                FindTypeDefinition("ReactiveUI.IReactiveObjectExtensions").Methods
                    .Single(m => m.Name == "RaiseAndSetIfChanged" && m.Parameters.Count == 4 && m.GenericParameters.Count == 2));
            var helperType = FindTypeDefinition("ReactiveUI.ObservableAsPropertyHelper`1");
            var getValue = ModuleDefinition.ImportReference(helperType.Properties.Single(p => p.Name == "Value").GetMethod);

            foreach (var type in ModuleDefinition.GetTypes().Where(t => t.HasProperties))
            {
                // Inside a generic class the fields and "this" are those of the class over its own parameters.
                TypeReference self = type.HasGenericParameters ? (TypeReference)type.MakeGenericInstanceType(type.GenericParameters.ToArray()) : type;

                foreach (var property in type.Properties.ToList())
                {
                    var reactive = HasAttribute(property, ReactiveAttribute);
                    var observable = HasAttribute(property, ObservableAsPropertyAttribute);
                    if (!reactive && !observable)
                        continue;

                    var backingField = type.Fields.SingleOrDefault(f => f.Name == $"<{property.Name}>k__BackingField");
                    if (backingField == null)
                    {
                        WriteError($"{type.FullName}.{property.Name}: [Reactive] and [ObservableAsProperty] need an auto-property.");
                        continue;
                    }
                    var backing = FieldOf(backingField, self);

                    if (reactive)
                    {
                        if (property.SetMethod == null)
                        {
                            WriteError($"{type.FullName}.{property.Name}: [Reactive] needs a setter.");
                            continue;
                        }
                        var call = new GenericInstanceMethod(raiseAndSetIfChanged);
                        call.GenericArguments.Add(self);
                        call.GenericArguments.Add(property.PropertyType);

                        var il = Rewrite(property.SetMethod);
                        il.Emit(OpCodes.Ldarg_0);
                        il.Emit(OpCodes.Ldarg_0);
                        il.Emit(OpCodes.Ldflda, backing);
                        il.Emit(OpCodes.Ldarg_1);
                        il.Emit(OpCodes.Ldstr, property.Name);
                        il.Emit(OpCodes.Call, call);
                        il.Emit(OpCodes.Pop);
                        il.Emit(OpCodes.Ret);
                    }
                    else
                    {
                        var instance = ModuleDefinition.ImportReference(helperType).MakeGenericInstanceType(property.PropertyType);
                        var helperField = new FieldDefinition("$" + property.Name, FieldAttributes.Private, instance);
                        type.Fields.Add(helperField);
                        var helper = FieldOf(helperField, self);
                        var value = new MethodReference(getValue.Name, getValue.ReturnType, instance) { HasThis = true };

                        var il = Rewrite(property.GetMethod);
                        var unset = il.Create(OpCodes.Ldarg_0);
                        il.Emit(OpCodes.Ldarg_0);
                        il.Emit(OpCodes.Ldfld, helper);
                        il.Emit(OpCodes.Brfalse_S, unset);
                        il.Emit(OpCodes.Ldarg_0);
                        il.Emit(OpCodes.Ldfld, helper);
                        il.Emit(OpCodes.Callvirt, value);
                        il.Emit(OpCodes.Ret);
                        il.Append(unset);
                        il.Emit(OpCodes.Ldfld, backing);
                        il.Emit(OpCodes.Ret);
                    }
                }
            }
        }

        static bool HasAttribute(PropertyDefinition property, string name) =>
            property.CustomAttributes.Any(a => a.AttributeType.FullName == name);

        static FieldReference FieldOf(FieldDefinition field, TypeReference self) =>
            self is GenericInstanceType ? new FieldReference(field.Name, field.FieldType, self) : field;

        static ILProcessor Rewrite(MethodDefinition method)
        {
            method.Body.Instructions.Clear();
            method.Body.Variables.Clear();
            method.Body.ExceptionHandlers.Clear();
            return method.Body.GetILProcessor();
        }

        public override bool ShouldCleanReference => false;
    }
}
