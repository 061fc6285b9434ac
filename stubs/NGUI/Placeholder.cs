// NGUI stand-in; see README.
