/*
 * Implements a network whose nodes run in array order, each summing the board inputs and every
 * earlier node's output. The last node's value is the result. Mutate builds a new network by
 * merging the old nodes with a sorted list of new randomly numbered nodes and dropping some old
 * ones, matching nodes by their float id. The binary constructor reads the layout Save writes and
 * derives each node's weight count from its position.
 */
using System;
using System.Collections.Generic;
using System.IO;

using PABCSystem;

using SNNData;

using BoardData;

namespace NEAT_NNData
{
    public sealed class NEAT_NN : NN
    {
        public NEAT_Node[] Nodes;

        /// <summary>
        /// b holds inputsC inputs followed by one entry per node, and node i's weights cover the
        /// inputs and nodes 0..i-1. No activation is applied, so the result is linear in the
        /// inputs.
        /// </summary>
        public override double Calc(Board input, bool white)
        {
            var b = new double[inputsC + Nodes.Length];
            NN.GetInputLayer(input, white).CopyTo(b, 0);
            
            for (int i1 = 0; i1 < Nodes.Length; i1++)
            {
                b[i1 + inputsC] = Nodes[i1].Bias;
                
                for (int i2 = 0; i2 < Nodes[i1].Weights.Length; i2++) b[i1 + inputsC] += Nodes[i1].Weights[i2] * b[i2];
            }
            
            return b[b.Length - 1];
        }
        
        public override NN Mutate()
        {
            NEAT_NN n = new NEAT_NN(false);
            
            int node_count = Nodes.Length;
            
            var new_ids = new List<float>();
            while (PABCSystem.PABCSystem.Random(2) != 0) new_ids.Add((float)PABCSystem.PABCSystem.Random());
            
            node_count += new_ids.Count;
            
            // The merge below relies on the old nodes being sorted by id, as the new ids are after
            // Sort.
            new_ids.Sort();
            var new_ids_enumerator = new_ids.GetEnumerator();
            bool new_ids_left = new_ids_enumerator.MoveNext();
            
            var old_to_rem = new HashSet<float>();
            while (PABCSystem.PABCSystem.Random(2) != 0)
                old_to_rem.Add(this.Nodes[PABCSystem.PABCSystem.Random(this.Nodes.Length)].id);
            
            // The node with id 2, which the default constructor creates, is never removed.
            old_to_rem.Remove(2);
            
            node_count -= old_to_rem.Count;
            
            n.Nodes = new NEAT_Node[node_count];
            for (int i = 0; i < node_count; i++) n.Nodes[i].InitNode();
            
            // old_offsets[i] is the shift from new index i to the old index of the same node, or
            // int.MinValue if node i is new.
            var old_offsets = new int[node_count];
            
            int old_offset = 0;
            for (int i = 0; i < node_count; i++)
            {
                while (old_to_rem.Count > 0 && old_to_rem.Remove(Nodes[i + old_offset].id)) old_offset++;
                
                if (new_ids_left && new_ids_enumerator.Current < Nodes[i + old_offset].id)
                {
                    // A new node consumes no old node, so stepping the shift back keeps the next
                    // index on the same old node.
                    old_offset--;
                    
                    n.Nodes[i].Bias = PABCSystem.PABCSystem.Random() * 2 - 1;
                    n.Nodes[i].id = new_ids_enumerator.Current;
                    
                    n.Nodes[i].Weights = new double[inputsC + i];
                    for (int i1 = 0; i1 < n.Nodes[i].Weights.Length; i1++)
                        n.Nodes[i].Weights[i1] = PABCSystem.PABCSystem.Random() * 2 - 1;
                    
                    new_ids_left = new_ids_enumerator.MoveNext();
                    old_offsets[i] = int.MinValue;
                }
                else
                {
                    n.Nodes[i].Bias = Nodes[i + old_offset].Bias + PABCSystem.PABCSystem.Random() * 0.2 - 0.1;
                    n.Nodes[i].id = Nodes[i + old_offset].id;
                    
                    n.Nodes[i].Weights = new double[inputsC + i];
                    
                    // Input weights are copied unchanged, while the bias and weights from earlier
                    // nodes get Random() * 0.2 - 0.1 added.
                    for (int i1 = 0; i1 < inputsC; i1++) n.Nodes[i].Weights[i1] = Nodes[i + old_offset].Weights[i1];
                    // Maps each earlier node k to its old index k + old_offsets[k]. Example: old
                    // ids [0.3, 2] and new id 0.5; new node 2 (old index 1) takes its weight for
                    // node 0 from old index 0 and a random weight for the new node 1.
                    for (int i1 = inputsC; i1 < n.Nodes[i].Weights.Length; i1++)
                        if (old_offsets[i1 - inputsC] == int.MinValue)
                            n.Nodes[i].Weights[i1] = PABCSystem.PABCSystem.Random() * 2 - 1;
                        else
                            n.Nodes[i].Weights[i1] = Nodes[i + old_offset].Weights[i1 + old_offsets[i1 - inputsC]] + PABCSystem.PABCSystem.Random() * 0.2 - 0.1;
                    
                    old_offsets[i] = old_offset;
                }
            }
            
            return n;
        }
        
        /// <summary>
        /// The child is a mutated copy of this network; n2 is not used.
        /// </summary>
        public override NN Mutate(NN n2)
        {
            return Mutate();
        }
        
        /// <summary>
        /// Starts with one node, id 2, wired to every input with a weight of Random() * 2 - 1.
        /// </summary>
        public NEAT_NN()
        {
            Nodes = new NEAT_Node[1];
            for (int i = 0; i < Nodes.Length; i++) Nodes[i].InitNode();
            Nodes[0].Weights = new double[inputsC];
            for (int i = 0; i < inputsC; i++) Nodes[0].Weights[i] = PABCSystem.PABCSystem.Random() * 2 - 1;
            Nodes[0].id = 2;
        }
        
        /// <summary>
        /// Leaves Nodes unset for Mutate to fill.
        /// </summary>
        internal NEAT_NN(bool b) {}
        
        /// <summary>
        /// Reads what Save writes after its ushort tag, which the caller consumes: the node count,
        /// then each node's float id, bias and inputsC + i weights.
        /// </summary>
        public NEAT_NN(BinaryReader br)
        {
            Nodes = new NEAT_Node[br.ReadInt32()];
            for (int i = 0; i < Nodes.Length; i++) Nodes[i].InitNode();
            for (int i = 0; i < Nodes.Length; i++)
            {
                Nodes[i].id = br.ReadSingle();
                Nodes[i].Bias = br.ReadDouble();
                
                Nodes[i].Weights = new double[inputsC + i];
                for (int i1 = 0; i1 < Nodes[i].Weights.Length; i1++) Nodes[i].Weights[i1] = br.ReadDouble();
            }
        }
        
        public override void Save(BinaryWriter bw)
        {
            // Tag 2 matches the NEAT_NN kind in Bot(ushort), and the Bot file constructor reads it
            // first.
            bw.Write((ushort)2);
            
            bw.Write(Nodes.Length);
            for (int i = 0; i < Nodes.Length; i++)
            {
                bw.Write(Nodes[i].id);
                
                bw.Write(Nodes[i].Bias);
                
                // Weight counts are not stored. The reader derives them from inputsC and the
                // node's index, so inputsC must be the same at load as at save.
                for (int i1 = 0; i1 < Nodes[i].Weights.Length; i1++) bw.Write(Nodes[i].Weights[i1]);
            }
        }
        
        public override string ToString()
        {
            return "NEAT_NN(" + Nodes.Length.ToString() + ":\n\t" + PABCSystem_implementation______.PABCSystem_implementation______.JoinIntoString<NEAT_Node>(Nodes, "\n\t") + "\n)";
        }
    }
}
