using System.Collections.Generic;

namespace PuzzleEngine
{
    /// <summary>
    /// A tree that doesn't have a specified max number of children.
    /// </summary>
    /// <typeparam name="T">The type of the values stored in the tree.</typeparam>
    public class Tree<T>
    {
        /// <summary>
        /// The root node of the tree.
        /// </summary>
        public Node Root;
        /// <summary>
        /// Maps each item to its node, so every item can appear at most once in the tree.
        /// </summary>
        private Dictionary<T, Node> Items = new Dictionary<T, Node>();

        /// <summary>
        /// Creates a new instance of Tree with the given root item.
        /// </summary>
        /// <param name="Root"></param>
        public Tree(T Root){
            this.Root = new Node(){Item = Root};
            Items.Add(Root, this.Root);
        }
        
        /// <summary>
        /// Adds a new item to the tree.
        /// </summary>
        /// <param name="Parent"></param>
        /// <param name="Child"></param>
        /// <returns><see cref="Node"/></returns>
        public Node Add(Node Parent, T Child){
            // A duplicate item is not added, and null is returned instead.
            if(!Items.ContainsKey(Child)){
                Node newNode = new Node(){Item = Child};
                Parent.Nodes.Add(newNode);
                Items.Add(Child, newNode);
                return newNode;
            }
            else{
                return null;
            }
        }
        
        /// <summary>
        /// Adds a new item to the tree.
        /// </summary>
        /// <param name="Parent"></param>
        /// <param name="Child"></param>
        /// <returns></returns>
        public Node Add(T Parent, T Child){
            // Throws KeyNotFoundException if Parent is not already in the tree.
            return Add(Items[Parent], Child);
        }
        
        /// <summary>
        /// Represents a node within a tree.
        /// </summary>
        public class Node{
            /// <summary>
            /// Gets the item that is stored in this node.
            /// </summary>
            public T Item;
            
            /// <summary>
            /// Gets a collection of all children of this node.
            /// </summary>
            public List<Node> Nodes = new List<Node>();

            /// <summary>
            /// Internal constructor, so only Tree creates nodes.
            /// </summary>
            internal Node(){}
        }
    }
}
